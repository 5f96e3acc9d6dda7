/*
 * Fetches one server list of target names for the update step, using the command and update step
 * supplied by the caller. The request posts the UTC time stamp of the stored list document, which
 * the update step creates. After the request has run, IsModified reports the server's Modified
 * flag from the answer object built in the constructor.
 */
using FenveLio.DownloadTask;
using ObbeNex.Download;
using PelbeRen.FotoDoku.Datenaktualisierung;
using PelbeRen.FotoDoku.WebServerDataXml;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.FotoDoku.DownloadTask
{
    /// <summary>
    /// Fetches one list of target names (command of the update step); it sends the time of the
    /// stored list, so the server answers "Modified" only for a newer list.
    /// </summary>
    public class CDownloadTaskWebServer_FilenameListBase : CDownloadTaskWebServer_MitDocZeitstempel
    {
        readonly string m_Command;
        readonly CDatenaktualisierung_FilenameListBase m_Datenaktualisierung;
        public CWebServerDataXml_FilenameListBase m_WebServerDataXml_FilenameListBase;

        public CDownloadTaskWebServer_FilenameListBase(string _Command, CDatenaktualisierung_FilenameListBase _Datenaktualisierung)
        {
            m_Command = _Command;
            m_Datenaktualisierung = _Datenaktualisierung;
            // Taken from the update step, so the time stamp call below gets the same reset choice.
            bResetAll = _Datenaktualisierung.m_bResetAll;
            m_WebServerDataXml_FilenameListBase = new CWebServerDataXml_FilenameListBase(this);
        }

        protected override string GetCommand()
        {
            return m_Command;
        }

        protected override CWebServerDataXml GetData()
        {
            return m_WebServerDataXml_FilenameListBase;
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            // If the base posting fails, its message stays in Fehlermeldung and nothing more is
            // added.
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            AddUTCZeitstempel(m_Datenaktualisierung.CreateDocument(), HttpPostDataEntityArray, bResetAll);
            return true;
        }

        public bool IsModified()
        {
            // Reads the flag from the answer object that GetData hands out, so it reflects the
            // server only once the request has run.
            return m_WebServerDataXml_FilenameListBase.m_XmlModified.Value;
        }
    }
}
