/*
 * Describes an XML element named Result with one string child, URL.
 */
using ObbeNex.XMLHelper;

namespace FenveLio.XMLElement
{
    public class XMLElement_FileDownloadLink_Result : XmlElementComplexData
    {
        private const string XMLName_Result = "Result";
        private const string XMLName_URL = "URL";

        public XmlElementDataValueString m_XmlURL = new XmlElementDataValueString(XMLName_URL);
                
        public XMLElement_FileDownloadLink_Result() : base(XMLName_Result)
        {            
        }

        /// <summary>
        /// Registers the same child for both loading and saving; bSave and Version are ignored.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            base.AddXmlElement(m_XmlURL);
        }
    }
}
