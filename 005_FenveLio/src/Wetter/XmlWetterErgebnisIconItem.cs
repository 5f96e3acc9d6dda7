/*
 * Describes one weather icon inside the icon list of a result: the image as base64 text and its
 * file extension. Rows find their icon by position in that list, and WetterItem hands the base64
 * text to the view.
 */
using ObbeNex.XMLHelper;

namespace FenveLio.Wetter
{
    /// <summary>
    /// Wetter Icon Daten der einzelner Tage und Stunden
    /// </summary>
    public class XmlWetterErgebnisIconItem : XmlElementComplexData
    {
        private static readonly string XMLName_WetterErgebnisItem_WetterIconBase64 = "IC";
        private static readonly string XMLName_WetterErgebnisItem_WetterIconExtension = "IE";

        internal XmlElementDataValueString m_XmlWetterIconBase64 = new XmlElementDataValueString(XMLName_WetterErgebnisItem_WetterIconBase64);
        internal XmlElementDataValueString m_XmlWetterIconExtension = new XmlElementDataValueString(XMLName_WetterErgebnisItem_WetterIconExtension);

        /// <summary>
        /// Created with an empty element name.
        /// </summary>
        public XmlWetterErgebnisIconItem() : base("")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlWetterIconBase64);
            AddXmlElement(m_XmlWetterIconExtension);
        }
    }
}
