/*
 * Defines the weather result element, named "WR" by default. It holds an error text, the station
 * name, the provider and action used, a list of forecast items, and a list of icons that the items
 * refer to by index. UpdateComponentsForLoadOrSave registers all six children, in the same order
 * for loading and saving.
 */
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace FenveLio.Wetter
{
    public class XmlWetterErgebnis : XmlElementComplexData
    {
        public const string XMLName_Wetter_ResultItem = "WR";
        public const string XMLName_WetterErgebnis_Provider = "P";
        public const string XMLName_WetterErgebnis_Aktion = "A";
        public const string XMLName_WetterErgebnis_Fehlermeldung = "F";
        public const string XMLName_WetterErgebnis_StationName = "SN";

        /// <summary>
        /// A non-empty error text here makes the page show it instead of the forecast.
        /// </summary>
        public XmlElementDataValueString m_XmlFehlermeldung = new XmlElementDataValueString(XMLName_WetterErgebnis_Fehlermeldung);
        public XmlElementDataValueString m_XmlStationName = new XmlElementDataValueString(XMLName_WetterErgebnis_StationName);
        public XmlElementDataValueString m_XmlProvider = new XmlElementDataValueString(XMLName_WetterErgebnis_Provider);
        public XmlElementDataValueString m_XmlAktion = new XmlElementDataValueString(XMLName_WetterErgebnis_Aktion);
        public XmlElementValueList_ComplexData<XmlWetterErgebnisItem>            m_XmlItemArray = new XmlElementValueList_ComplexData<XmlWetterErgebnisItem>(XMLName_WetterErgebnis_Item, null);
        /// <summary>
        /// Items refer to entries of this list by position, so its order must match the indexes the
        /// items carry.
        /// </summary>
        public XmlElementValueList_ComplexData<XmlWetterErgebnisIconItem>        m_XmlIconItemArray = new XmlElementValueList_ComplexData<XmlWetterErgebnisIconItem>(XMLName_WetterErgebnis_IconItem, null);
        private static readonly string XMLName_WetterErgebnis_Item = "W";
        private static readonly string XMLName_WetterErgebnis_IconItem = "I";

        /// <summary>
        /// The name can be changed, but it defaults to "WR".
        /// </summary>
        public XmlWetterErgebnis(string _Name = XMLName_Wetter_ResultItem) : base(_Name) { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlFehlermeldung);
            AddXmlElement(m_XmlStationName);
            AddXmlElement(m_XmlProvider);
            AddXmlElement(m_XmlAktion);
            AddXmlElement(m_XmlItemArray);
            AddXmlElement(m_XmlIconItemArray);
        }
    }
}
