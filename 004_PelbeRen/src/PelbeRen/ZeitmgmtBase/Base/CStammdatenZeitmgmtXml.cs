using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace PelbeRen.ZeitmgmtBase.Base
{
    /// <summary>
    /// The time-management master record "ZM": labels and units of the two free inputs and the
    /// configured ZWG, AFG and S-KUG periods (an unset bound is open).
    /// </summary>
    public class CStammdatenZeitmgmtXml : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlFreieEingabe1Text = new XmlElementDataValueString("F1T");
        public XmlElementDataValueString m_XmlFreieEingabe1Einheit = new XmlElementDataValueString("F1E");
        public XmlElementDataValueString m_XmlFreieEingabe2Text = new XmlElementDataValueString("F2T");
        public XmlElementDataValueString m_XmlFreieEingabe2Einheit = new XmlElementDataValueString("F2E");
        public XmlElementDataValueDatum m_XmlZWGVon = new XmlElementDataValueDatum("ZWGV");
        public XmlElementDataValueDatum m_XmlZWGBis = new XmlElementDataValueDatum("ZWGB");
        public XmlElementDataValueDatum m_XmlAFGVon = new XmlElementDataValueDatum("AFGV");
        public XmlElementDataValueDatum m_XmlAFGBis = new XmlElementDataValueDatum("AFGB");
        public XmlElementDataValueDatum m_XmlSKUGVon = new XmlElementDataValueDatum("SKUGV");
        public XmlElementDataValueDatum m_XmlSKUGBis = new XmlElementDataValueDatum("SKUGB");

        public CStammdatenZeitmgmtXml() : base("ZM") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlFreieEingabe1Text);
            AddXmlElement(m_XmlFreieEingabe1Einheit);
            AddXmlElement(m_XmlFreieEingabe2Text);
            AddXmlElement(m_XmlFreieEingabe2Einheit);
            AddXmlElement(m_XmlZWGVon);
            AddXmlElement(m_XmlZWGBis);
            AddXmlElement(m_XmlAFGVon);
            AddXmlElement(m_XmlAFGBis);
            AddXmlElement(m_XmlSKUGVon);
            AddXmlElement(m_XmlSKUGBis);
        }

        /// <summary>
        /// Whether Datum lies in [Von, Bis] (inclusive, an unset bound is open); DatumInfo gets the
        /// period as text, e.g. "(01.01.2026 - 31.03.2026)".
        /// </summary>
        public static bool IstImZeitraum(T_Datum Datum, XmlElementDataValueDatum Von, XmlElementDataValueDatum Bis, ref string DatumInfo)
        {
            DatumInfo = "(" + (Von.Value.Jahr > 0 ? Von.Value.ToString() : "offen") + " - " + (Bis.Value.Jahr > 0 ? Bis.Value.ToString() : "offen") + ")";
            if (Von.Value.Jahr > 0 && Datum.Compare(Von.Value) < 0)
                return false;
            if (Bis.Value.Jahr > 0 && Datum.Compare(Bis.Value) > 0)
                return false;
            return true;
        }
    }
}
