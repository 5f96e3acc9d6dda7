/*
 * Download task that fetches holidays from the web server with the command "XamFeiertage". GetData
 * creates the response object on its first call and then reuses it. InitHttpPostData lets the base
 * class fill the post data first and stops if that fails. Only then does it add a UTC time stamp
 * taken from a fresh CFeiertagDoc, passing on bResetAll.
 */
using FenveLio.DownloadTask;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.WebServerDataXml;
using WebServerBase.WebServerDataXml;
using ObbeNex.Download;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Termine.DownloadTask
{
    public class CDownloadTaskWebServer_Feiertag : CDownloadTaskWebServer_MitDocZeitstempel
    {
        public CWebServerDataXml_Feiertag m_XmlData;

        protected override string GetCommand()
        {
            return "XamFeiertage";
        }

        protected override CWebServerDataXml GetData()
        {
            if (m_XmlData == null)
            {
                m_XmlData = new CWebServerDataXml_Feiertag(this);
            }
            return m_XmlData;
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
            {
                return false;
            }

            AddUTCZeitstempel(new CFeiertagDoc(), HttpPostDataEntityArray, bResetAll);

            return true;
        }
    }
}
