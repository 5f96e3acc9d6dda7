using System;
using System.Text;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.Base;

namespace PelbeRen.ZeitmgmtBase.XMLElement
{
    /// <summary>
    /// Common part of a time entry: date, start, whole span and pause (decimal hours), hour type with
    /// the ZWG flag, site and the workers (M) and employees (A) by ID.
    /// </summary>
    public abstract class XmlElementZeitItemBase : XmlElementComplexData
    {
        public XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum("D");
        public XmlElementDataValueZeit m_XmlZeit = new XmlElementDataValueZeit("Z");
        public XmlElementDataValueDouble m_XmlZeitspanne = new XmlElementDataValueDouble("ZS", 0, 2);
        public XmlElementDataValueDouble m_XmlPause = new XmlElementDataValueDouble("P", 0, 2);
        public XmlElementDataValueInteger m_XmlStundenart = new XmlElementDataValueInteger("SA", 0);
        public XmlElementDataValueBoolean m_XmlIstNeuZWG = new XmlElementDataValueBoolean("ZWG", false);
        public XmlElementDataValueInteger m_XmlBaustellenID = new XmlElementDataValueInteger("BID", 0);
        public XmlElementValueList_Integer m_XmlMitarbeiterIDArray = new XmlElementValueList_Integer("MA", "ID");
        public XmlElementValueList_Integer m_XmlAngestelltenIDArray = new XmlElementValueList_Integer("AN", "ID");

        /// <summary>The view that lists the entry (set by the list tab, not stored).</summary>
        public CZeitBaseView m_ParentZeitBaseView;

        protected XmlElementZeitItemBase(string _Name) : base(_Name) { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlZeit);
            AddXmlElement(m_XmlZeitspanne);
            AddXmlElement(m_XmlPause);
            AddXmlElement(m_XmlStundenart);
            AddXmlElement(m_XmlIstNeuZWG);
            AddXmlElement(m_XmlBaustellenID);
            AddXmlElement(m_XmlMitarbeiterIDArray);
            AddXmlElement(m_XmlAngestelltenIDArray);
        }

        public T_Datum GetDatum() { return new T_Datum(m_XmlDatum.Value); }

        /// <summary>Worked hours: the span less the pause.</summary>
        public double GetNettoZeitspanne() { return m_XmlZeitspanne.Value - m_XmlPause.Value; }

        /// <summary>Start plus the whole span, e.g. 07:00 and 8.5 h give 15:30.</summary>
        public T_Zeit GetEndeZeit()
        {
            var Ende = new T_Zeit(m_XmlZeit.Value);
            Ende.Add(m_XmlZeitspanne.Value);
            return Ende;
        }

        public string GetStundenArtText() { return CStundenartMitZWGArray.GetText(m_XmlStundenart.Value, m_XmlIstNeuZWG.Value); }

        public string GetStundenArtTextLang() { return GetStundenArtText(); }

        /// <summary>Text of an allowance index: 0 "ohne" (002's HTML writer reads that text as no allowance), 1 near, 2 far.</summary>
        public static string GetAusloeseText(int Index)
        {
            switch (Index)
            {
                case 1: return "Nahauslöse";
                case 2: return "Fernauslöse";
                default: return "ohne";
            }
        }

        /// <summary>First list line: "dd.MM.yyyy HH:mm-HH:mm (7:30 h)".</summary>
        public string m_TextZeile_ZeitUndDauer
        {
            get { return m_XmlDatum.Value + " " + m_XmlZeit.Value + "-" + GetEndeZeit() + " (" + new T_ZeitSpanne(GetNettoZeitspanne()) + " h)"; }
        }

        /// <summary>The site's cost-centre text, or its ID when the site is not in the master data.</summary>
        public string m_TextZeile_Baustelle
        {
            get
            {
                if (m_XmlBaustellenID.Value == 0)
                    return "";
                var Bst = CSeriennummernHelper.Current.GetBaustellenItemZuID(m_XmlBaustellenID.Value);
                return Bst != null ? Bst.m_strItemKstStelle : "Baustelle " + m_XmlBaustellenID.Value;
            }
        }

        /// <summary>Hour type and the staff names, e.g. "Lohnstunden: Huber Max (M), Meier Anna (A)".</summary>
        public string m_TextZeile_StundenartUndPersonal
        {
            get
            {
                var sb = new StringBuilder(GetStundenArtText());
                var Namen = CSeriennummernHelper.Current.GetNutzerNamen(m_XmlMitarbeiterIDArray.GetList(), m_XmlAngestelltenIDArray.GetList());
                if (Namen.Count > 0)
                    sb.Append(": ").Append(string.Join(", ", Namen));
                return sb.ToString();
            }
        }
    }
}
