/*
 * Holds the parsed weather answer from the server: the list of available providers under the
 * element "VP", and one XmlWetterErgebnis. UpdateRootComponents registers both with the XML root
 * after the base elements.
 */
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.WebServerDataXml;

namespace FenveLio.Wetter
{
    public class WebServerDataXml_Wetter : CWebServerDataXml
    {
        public XmlElementValueList_ComplexData<XmlWetterProvider>        m_XmlVerfuegbareProvider = new XmlElementValueList_ComplexData<XmlWetterProvider>(XMLName_Wetter_VerfuegbareProvider, null);
        public XmlWetterErgebnis m_XmlWetterErgebnis = new XmlWetterErgebnis();

        private static readonly string XMLName_Wetter_VerfuegbareProvider = "VP";

        public WebServerDataXml_Wetter(CDownloadTask _DownloadTask) : base(_DownloadTask) { }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlVerfuegbareProvider);
            Root.AddXmlElement(m_XmlWetterErgebnis);
        }
        /// <summary>
        /// Finds a provider by name, ignoring case. It returns the first match, or null when none
        /// matches.
        /// </summary>
        internal XmlWetterProvider GetProvider(string Name)
        {
            foreach (XmlWetterProvider Provider in m_XmlVerfuegbareProvider.GetList())
            {
                if (CCompare.CompareNoCase(Provider.m_XmlName.Value, Name) == 0)
                    return Provider;
            }
            return null;
        }
    }
}
