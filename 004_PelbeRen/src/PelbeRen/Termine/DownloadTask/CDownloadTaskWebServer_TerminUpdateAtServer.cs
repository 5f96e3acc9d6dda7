/*
 * Download task that sends one appointment update item to the web server with the command
 * "XamTerminUpdateAtServer". The item is taken in the constructor; the parameterless constructor
 * passes null. GetData creates the response object on its first call and reuses it afterwards.
 * After the base post data succeeds, the item is serialised to an XML string and posted in the
 * "Data" field.
 */
using WebServerBase.DownloadTask;
using PelbeRen.Termine.WebServerDataXml;
using WebServerBase.WebServerDataXml;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Download;
using PlattformSpecific.Download;

namespace PelbeRen.Termine.DownloadTask
{
    public class CDownloadTaskWebServer_TerminUpdateAtServer : CDownloadTaskWebServer_XmlDoc
    {
        public CWebServerDataXml_TerminUpdateAtServer m_XmlData;
        public XmlElementTerminUpdateAtServerItem m_XmlUpdateItem;

        public CDownloadTaskWebServer_TerminUpdateAtServer() : this(null)
        {
        }

        public CDownloadTaskWebServer_TerminUpdateAtServer(XmlElementTerminUpdateAtServerItem _XmlUpdateItem)
        {
            m_XmlUpdateItem = _XmlUpdateItem;
        }

        protected override string GetCommand()
        {
            return "XamTerminUpdateAtServer";
        }

        protected override CWebServerDataXml GetData()
        {
            if (m_XmlData == null)
            {
                m_XmlData = new CWebServerDataXml_TerminUpdateAtServer(this);
            }
            return m_XmlData;
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
            {
                return false;
            }

            // When m_XmlUpdateItem is null, Data is null and is posted as is. The cast requires
            // the array to be the platform-specific subtype; any other type throws
            // InvalidCastException.
            string Data = m_XmlUpdateItem?.GetAsXMLString();
            ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("Data", Data);

            return true;
        }
    }
}
