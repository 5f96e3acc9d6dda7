using FenveLio.DownloadTask;
using ObbeNex.Download;
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Anrufmonitor.WebServerDataXml;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.Anrufmonitor.DownloadTask
{
    /// <summary>
    /// XamAnrufe: fetches the office calls since the time of the stored list (all of them on a
    /// full reset or without a list).
    /// </summary>
    public class CDownloadTaskWebServer_Anrufe : CDownloadTaskWebServer_MitDocZeitstempel
    {
        public CWebServerDataXml_Anrufe m_XmlData;

        public CDownloadTaskWebServer_Anrufe()
        {
            m_XmlData = new CWebServerDataXml_Anrufe(this);
        }

        protected override string GetCommand()
        {
            return "XamAnrufe";
        }

        protected override CWebServerDataXml GetData()
        {
            return m_XmlData;
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            AddUTCZeitstempel(new CAnruflisteDoc(), HttpPostDataEntityArray, bResetAll);
            return true;
        }
    }
}
