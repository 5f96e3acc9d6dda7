using FenveLio.DownloadTask;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.WebServerDataXml;
using WebServerBase.WebServerDataXml;
using ObbeNex.Download;

namespace PelbeRen.Termine.DownloadTask
{
    /// <summary>
    /// Downloads the user's appointments (XamTermine), passing the timestamp of the local
    /// appointment file; the server sends the list only when its data is newer.
    /// </summary>
    public class CDownloadTaskWebServer_Termine : CDownloadTaskWebServer_MitDocZeitstempel
    {
        public CWebServerDataXml_Termine m_XmlData;
        /// <summary>Sends no timestamp, so the server sends all its appointments.</summary>
        public bool m_bOhneZeitstempel;

        protected override string GetCommand()
        {
            return "XamTermine";
        }

        protected override CWebServerDataXml GetData()
        {
            return m_XmlData = m_XmlData ?? new CWebServerDataXml_Termine(this);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            AddUTCZeitstempel(new CTerminDoc(null), HttpPostDataEntityArray, bResetAll || m_bOhneZeitstempel);
            return true;
        }
    }
}
