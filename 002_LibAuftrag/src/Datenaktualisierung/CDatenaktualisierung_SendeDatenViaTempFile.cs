/*
 * Uploads an XML file left in the app's temp folder to the web server and deletes it once the
 * answer has been loaded. A concrete step subclasses CDatenaktualisierung_SendeDatenViaTempFile
 * with a temp name and a command. Its CreateDownloadTask links each new task back to the step, and
 * the task takes the command and the file from there. DoAktualisierung stops with an error when
 * the file is missing; otherwise the base run posts it.
 */
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.Datenaktualisierung
{
    /// <summary>Sends the temp document as the part "data" with file = its base name; the answer is the envelope.</summary>
    public class CDownloadTaskWebServer_SendeDatenViaTempFile : CDownloadTaskWebServer_XmlDoc
    {
        /// <summary>
        /// Set by CreateDownloadTask before the task runs; GetCommand and InitHttpPostData read the
        /// command and the file through it.
        /// </summary>
        internal CDatenaktualisierung_SendeDatenViaTempFile m_Datenaktualisierung;
        CWebServerDataXml m_Data;

        protected override string GetCommand()
        {
            return m_Datenaktualisierung.GetCommand();
        }

        protected override CWebServerDataXml GetData()
        {
            // Created on the first call and cached, so every later call returns the same object.
            return m_Data = m_Data ?? new CWebServerDataXml(this);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            MFFSFile Datei = m_Datenaktualisierung.GetTempFile();
            // The field carries the bare name and the file part carries the name with its
            // extension, e.g. "Zeit" and "Zeit.xml"; the whole file is read into memory.
            HttpPostDataEntityArray.AddPostData("file", m_Datenaktualisierung.m_TempFileName);
            HttpPostDataEntityArray.AddPostFile("data", Datei.Name, File.ReadAllBytes(Datei.FullName));
            return true;
        }
    }

    /// <summary>
    /// Sends data a page left in AppData/Temp/&lt;name&gt;.xml to the server; once the server has
    /// taken it the temp file is removed, so it is sent only once.
    /// </summary>
    public abstract class CDatenaktualisierung_SendeDatenViaTempFile : CDatenaktualisierung<CDownloadTaskWebServer_SendeDatenViaTempFile>
    {
        internal readonly string m_TempFileName;

        protected CDatenaktualisierung_SendeDatenViaTempFile(string _TempFileName, CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
            m_TempFileName = _TempFileName;
        }

        public abstract string GetCommand();

        internal MFFSFile GetTempFile()
        {
            return MFFSFileSystem.Current.Temp.CreateFile(m_TempFileName + ".xml");
        }

        protected override CDownloadTaskWebServer_SendeDatenViaTempFile CreateDownloadTask()
        {
            var Task = base.CreateDownloadTask();
            Task.m_Datenaktualisierung = this;
            return Task;
        }

        protected override CSuccessResult DoAktualisierung()
        {
            // Returns before base.DoAktualisierung, so nothing is posted when there is no file.
            if (!GetTempFile().Exists)
                return CSuccessResult.Fehler("keine Daten zum Senden");
            return base.DoAktualisierung();
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_SendeDatenViaTempFile DownloadTask)
        {
            // The file is removed only here; a run that never gets this far keeps it for the next
            // try.
            GetTempFile().DeleteIfExists();
            return CSuccessResult.OK("gesendet");
        }
    }
}
