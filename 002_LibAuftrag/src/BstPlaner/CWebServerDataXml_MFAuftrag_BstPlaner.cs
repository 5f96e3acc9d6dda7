/*
 * Web-server download handler for planner data. Its only change is to create the order-specific
 * planner document type, so the downloaded data matches what the planner documents expect.
 */
using PelbeRen.BstPlaner.WebServerDataXml;
using ObbeNex.Download;
using PelbeRen.BstPlaner.XMLElement;

namespace LibAuftrag.BstPlaner
{
    class CWebServerDataXml_MFAuftrag_BstPlaner : CWebServerDataXml_BstPlaner
    {
        public CWebServerDataXml_MFAuftrag_BstPlaner(CDownloadTask _DownloadTask) : base(_DownloadTask) { }

        protected override XmlElementBstPlanerDoc CreateBstPlanerDoc()
        {
            return new XmlElementMFAuftragBstPlanerDoc();
        }
    }
}
