/*
 * Two read-only tabs for the appointment page. One shows the fields of an appointment as "Caption:
 * value" labels in a scroll view, and the other shows the names of the attached files under a
 * heading that names their source. Both build their whole layout in the constructor and set
 * m_Content, and nothing changes it later.
 */
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using PelbeRen.Termine.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Termine.Pages
{
    /// <summary>The details of one appointment as caption/value lines.</summary>
    public class CTabHeaderCtrlItem_Content_Termin : CTabHeaderCtrlItem
    {
        public CTabHeaderCtrlItem_Content_Termin(PageBaseWithProgress _Parent, XmlElementTermin t) : base("Termin", null)
        {
            m_ParentContentPage = _Parent;
            StackLayout s = new StackLayout();
            // This local helper skips empty values, so an appointment with no text or no
            // participants gets no line for them.
            void Zeile(string Caption, string Wert)
            {
                if (!string.IsNullOrEmpty(Wert))
                    s.Children.Add(CCommon.CreateTextLabel(Caption + ": " + Wert));
            }
            Zeile("Datum", t.GetDatum().GetWochentagKurztext() + " " + t.GetDatum().ToString());
            // A normal appointment shows its start and end. Other categories show only the start
            // time.
            Zeile("Zeit", t.GetStartzeit().ToString() + (t.m_XmlKategorie.Value == XmlElementTermin.TERMINTYP_NORMALER_TERMIN ? " - " + t.m_XmlEnde.Value.ToString() : ""));
            Zeile("Kategorie", XmlElementTermin.GetKategorieAsString(t.m_XmlKategorie.Value));
            Zeile("Status", XmlElementTermin.GetStatusAsString(t.m_XmlStatus.Value));
            Zeile("Text", t.m_XmlAnlass.Value);
            Zeile("Beteiligte", t.GetNutzerText());
            if (t.m_XmlErinnerung.Value)
                Zeile("Erinnerung", t.m_XmlErinnerungszeit.Value.GetTotalSeconds() == 0 ? "pünktlich" : t.m_XmlErinnerungszeit.Value.ToString() + " vorher");
            if (t.m_XmlTerminWiederholen.Value)
                Zeile("Wiederholung", XmlElementTermin.GetWiederholungAsString(t.m_ArtWiederholung.Value) + " vom " + t.m_XmlDatumStart.Value.ToString() + " bis " + t.m_XmlDatumEnde.Value.ToString());
            m_Content = new ScrollView { Content = s };
        }
    }

    /// <summary>The other files attached to an appointment, by name.</summary>
    public class CTabHeaderCtrlItem_DokSonstDateien : CTabHeaderCtrlItem
    {
        public CTabHeaderCtrlItem_DokSonstDateien(PageBaseWithProgress _Parent, XmlElementValueList_String Dateien, string Herkunft) : base("Dateien", null)
        {
            m_ParentContentPage = _Parent;
            StackLayout s = new StackLayout();
            // The heading is added even when Dateien is empty, so the tab then shows only this
            // line.
            s.Children.Add(CCommon.CreateLabel("Dateien zum " + Herkunft));
            foreach (string Datei in Dateien.GetList())
                s.Children.Add(CCommon.CreateTextLabel(Datei));
            m_Content = new ScrollView { Content = s };
        }
    }
}
