/*
 * Lists the summed demand of a set of paragraphs' positions as text lines on a page. The abstract
 * base asks a subclass for each position's entries (name, unit, need per unit, price per unit) and
 * multiplies each need by that position's quantity. It merges entries with the same name and unit
 * into one line, and adds the amount when m_bHabeEPGP is set. The three subclasses take their
 * entries from a position's material, Fremdleister or machine list; only the material one adds
 * waste and divides the price by its price unit.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.Dokument.XMLElement;
using PelbeRen.Posten.XMLElement;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// The demand of some positions (paragraphs with a position): each entry's need per unit times
    /// the position's quantity, summed per name and unit. With m_bHabeEPGP the amount (unit price
    /// times quantity) is shown too.
    /// </summary>
    public abstract class PageElementBedarf : CBaseView
    {
        /// <summary>
        /// Read when the lines are built in AddContent, so it must be set before the content is
        /// created to hide or show the amounts.
        /// </summary>
        public bool m_bHabeEPGP = true;
        /// <summary>
        /// Each paragraph's m_XmlPosition is read without a null check, so the list holds only
        /// paragraphs that carry a position.
        /// </summary>
        protected List<XmlElementAbsatzItem> m_Absaetze;
        readonly string m_Title;

        protected PageElementBedarf(List<XmlElementAbsatzItem> _Absaetze, string _Title)
        {
            m_Absaetze = _Absaetze;
            m_Title = _Title;
        }

        /// <summary>Several positions: the title names them all.</summary>
        protected PageElementBedarf(List<XmlElementAbsatzItem> _Absaetze, List<string> _Titles) : this(_Absaetze, string.Join(", ", _Titles))
        {
        }

        /// <summary>
        /// The kind of demand names the page in the subtitle and in the text shown for an empty
        /// result.
        /// </summary>
        protected abstract string GetBedarfArt();

        /// <summary>Adds (name, unit, need per unit, price per unit) of the position's entries.</summary>
        protected abstract void GetEintraege(XmlElementPosition Position, List<(string Name, string Einheit, double Bedarf, double Preis)> Eintraege);

        public override string GetPageSubTitle()
        {
            return GetBedarfArt() + ": " + m_Title;
        }

        /// <summary>Lines "need unit name", summed per name and unit.</summary>
        public List<string> GetBedarfZeilen()
        {
            // Lines keep the order in which a name and unit pair first appears; the match on name
            // and unit is exact, so names differing only in case make separate lines.
            var Summen = new List<(string Name, string Einheit, double Menge, double Betrag)>();
            foreach (XmlElementAbsatzItem Absatz in m_Absaetze)
            {
                var Eintraege = new List<(string Name, string Einheit, double Bedarf, double Preis)>();
                GetEintraege(Absatz.m_XmlPosition, Eintraege);
                foreach (var e in Eintraege)
                {
                    // Example: an entry needing 1.5 m at price 4 in positions of quantity 3 and 2
                    // gives 4.5 and 3 m, summed to 7.5 m with an amount of 18 + 12 = 30.
                    double Menge = e.Bedarf * Absatz.m_XmlPosition.m_XmlMenge.Value;
                    int i = Summen.FindIndex(s => s.Name == e.Name && s.Einheit == e.Einheit);
                    if (i < 0)
                        Summen.Add((e.Name, e.Einheit, Menge, Menge * e.Preis));
                    else
                        Summen[i] = (e.Name, e.Einheit, Summen[i].Menge + Menge, Summen[i].Betrag + Menge * e.Preis);
                }
            }
            var Zeilen = new List<string>();
            foreach (var s in Summen)
            {
                string Zeile = CCommon.FormatLocale(s.Menge, 2, true) + " " + s.Einheit + " " + s.Name;
                if (m_bHabeEPGP)
                    Zeile += " (" + CCommon.FormatLocale(s.Betrag, 2, true) + ")";
                Zeilen.Add(Zeile);
            }
            return Zeilen;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            List<string> Zeilen = GetBedarfZeilen();
            // With no positions or no entries at all, a single "Kein … vorhanden." label is shown
            // instead of lines.
            if (Zeilen.Count == 0)
                Parent.Children.Add(CCommon.CreateTextLabel("Kein " + GetBedarfArt() + " vorhanden."));
            foreach (string Zeile in Zeilen)
                Parent.Children.Add(CCommon.CreateTextLabel(Zeile));
        }
    }

    public class PageMaterialBedarf : PageElementBedarf
    {
        public PageMaterialBedarf(List<XmlElementAbsatzItem> _Absaetze, string _Title) : base(_Absaetze, _Title) { }
        public PageMaterialBedarf(List<XmlElementAbsatzItem> _Absaetze, List<string> _Titles) : base(_Absaetze, _Titles) { }

        protected override string GetBedarfArt() { return "Materialbedarf"; }

        /// <summary>The need includes the waste (percent on top).</summary>
        protected override void GetEintraege(XmlElementPosition Position, List<(string Name, string Einheit, double Bedarf, double Preis)> Eintraege)
        {
            foreach (XmlElementPosten_Material m in Position.m_XmlMaterialArray.GetList())
            {
                // The price is per price unit; a price unit of zero keeps the price as is, so
                // there is no division by zero. Example: price 50 for a price unit of 100 gives
                // 0.5 per unit.
                double Preis = m.m_XmlPreisEinh.Value != 0 ? m.m_XmlPreis.Value / m.m_XmlPreisEinh.Value : m.m_XmlPreis.Value;
                // The name joins both designations and is trimmed, so an empty second one leaves
                // no trailing blank. The waste percent goes on top of the need: a need of 2 with
                // 10 percent waste gives 2.2.
                Eintraege.Add(((m.m_XmlBez1.Value + " " + m.m_XmlBez2.Value).Trim(), m.m_XmlMassEinheit.Value, m.m_XmlBedarf.Value * (1 + m.m_XmlVerschnitt.Value / 100), Preis));
            }
        }
    }

    public class PageFremdleisterBedarf : PageElementBedarf
    {
        public PageFremdleisterBedarf(List<XmlElementAbsatzItem> _Absaetze, string _Title) : base(_Absaetze, _Title) { }
        public PageFremdleisterBedarf(List<XmlElementAbsatzItem> _Absaetze, List<string> _Titles) : base(_Absaetze, _Titles) { }

        protected override string GetBedarfArt() { return "Fremdleisterbedarf"; }

        protected override void GetEintraege(XmlElementPosition Position, List<(string Name, string Einheit, double Bedarf, double Preis)> Eintraege)
        {
            // For Fremdleister entries, m_XmlBetrag serves directly as the price per unit.
            foreach (XmlElementPosten_Maschine m in Position.m_XmlFremdleisterArray.GetList())
                Eintraege.Add((m.m_XmlBezeichnung.Value, m.m_XmlEinheit.Value, m.m_XmlBedarf.Value, m.m_XmlBetrag.Value));
        }
    }

    public class PageMaschinenBedarf : PageElementBedarf
    {
        public PageMaschinenBedarf(List<XmlElementAbsatzItem> _Absaetze, string _Title) : base(_Absaetze, _Title) { }
        public PageMaschinenBedarf(List<XmlElementAbsatzItem> _Absaetze, List<string> _Titles) : base(_Absaetze, _Titles) { }

        protected override string GetBedarfArt() { return "Maschinenbedarf"; }

        protected override void GetEintraege(XmlElementPosition Position, List<(string Name, string Einheit, double Bedarf, double Preis)> Eintraege)
        {
            foreach (XmlElementPosten_Maschine m in Position.m_XmlMaschinenArray.GetList())
                Eintraege.Add((m.m_XmlBezeichnung.Value, m.m_XmlEinheit.Value, m.m_XmlBedarf.Value, m.m_XmlBetrag.Value));
        }
    }
}
