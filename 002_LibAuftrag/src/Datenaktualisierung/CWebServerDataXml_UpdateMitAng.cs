/*
 * Web-server data handler for order updates. It adds nothing to CWebServerDataXml and only passes
 * on the download task.
 */
using ObbeNex.Download;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.Datenaktualisierung
{
    public class CWebServerDataXml_UpdateMitAng : CWebServerDataXml
    {
        public CWebServerDataXml_UpdateMitAng(CDownloadTask _DownloadTask) : base(_DownloadTask) { }
    }
}
