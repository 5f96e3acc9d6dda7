using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;
using WebServerBase.XMLElement;

namespace WebServerBase.DownloadTask
{
    /// <summary>
    /// Uploads one local file: the step's command with file = name without extension, ext,
    /// zeitstempel = the file's UTC time and the file itself as the part "data". The answer is the
    /// server envelope.
    /// </summary>
    public class CDownloadTaskWebServer_SendeDateiContent : CDownloadTaskWebServer_XmlDoc
    {
        public CDatenaktualisierung_SendeDateiContent m_SendeDateiContent;
        public MFFSFile m_Datei;
        CWebServerDataXml m_Data;

        protected override string GetCommand()
        {
            return m_SendeDateiContent.GetCommand();
        }

        protected override CWebServerDataXml GetData()
        {
            return m_Data = m_Data ?? new CWebServerDataXml(this);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            HttpPostDataEntityArray.AddPostData("file", CFileHelper.GetFilenameWithoutExtension(m_Datei.Name));
            HttpPostDataEntityArray.AddPostData("ext", CFileHelper.GetExtension(m_Datei.Name));
            HttpPostDataEntityArray.AddPostData("zeitstempel", XmlElementDataValueZeitstempel.GetZeitstempelAsString(m_Datei.GetLastWriteTimeUTC()));
            HttpPostDataEntityArray.AddPostFile("data", m_Datei.Name, File.ReadAllBytes(m_Datei.FullName));
            return m_SendeDateiContent.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung);
        }
    }
}

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// Uploads the files *.GetExtension() of the app data folder GetSubDirName() that NeedUpload
    /// selects, one request per file, once the file list step (m_Dateiliste) has loaded what the
    /// server already holds. GetFile() is the file being sent while OnDataLoaded runs.
    /// </summary>
    public abstract class CDatenaktualisierung_SendeDateiContent : CDatenaktualisierung<CDownloadTaskWebServer_SendeDateiContent>
    {
        protected CDatenaktualisierung_Dateiliste m_Dateiliste;
        MFFSFile m_File;

        protected CDatenaktualisierung_SendeDateiContent(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent)
        {
            m_Dateiliste = _Dateiliste;
            m_ErstFortsetzenWennDieseBeendet.Add(_Dateiliste);
        }

        public abstract string GetCommand();
        protected abstract string GetSubDirName();
        protected abstract string GetExtension();
        protected abstract CInfoUeberDatenstandBase GetInfoUeberDatenstand();

        /// <summary>Fields of the step sent with every upload (the task adds the file and its data).</summary>
        public virtual bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            return true;
        }

        protected MFFSFile GetFile()
        {
            return m_File;
        }

        /// <summary>
        /// A file is sent when the server does not list it or lists an older version (by more than
        /// 2 s, the tolerance of file times).
        /// </summary>
        protected virtual bool NeedUpload(XmlElement_Dateiliste_Item WebItem, MFFSFile LokalFile)
        {
            return WebItem == null || LokalFile.GetLastWriteTimeUTC() > WebItem.m_XmlZeitstempel.Value.AddSeconds(2);
        }

        /// <summary>Without the server's list nothing can be compared, so the upload then fails.</summary>
        protected override bool CanStartTaskNow()
        {
            if (!base.CanStartTaskNow())
                return false;
            if (m_Dateiliste.IstRunningOderWartestellung())
                return false;
            if (m_Dateiliste.IstFehlgeschlagen())
            {
                OnNewStatus(T_DatenaktualisierungStatus.Fehler, "Dateiliste nicht geladen");
                return false;
            }
            return true;
        }

        protected override CDownloadTaskWebServer_SendeDateiContent CreateDownloadTask()
        {
            CDownloadTaskWebServer_SendeDateiContent Task = base.CreateDownloadTask();
            Task.m_SendeDateiContent = this;
            Task.m_Datei = m_File;
            return Task;
        }

        /// <summary>Reached only when the server accepted the file (its envelope was read without error).</summary>
        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_SendeDateiContent DownloadTask)
        {
            return CSuccessResult.OK(DownloadTask.m_Datei.Name + " gesendet");
        }

        protected override CSuccessResult DoAktualisierung()
        {
            string Ext = "." + GetExtension();
            List<MFFSFile> Dateien = MFFSFileSystem.Current.AppData.CreateSubdirectory(GetSubDirName()).Files
                .Where(f => f.Name.EndsWith(Ext, System.StringComparison.OrdinalIgnoreCase))
                .Where(f => NeedUpload(m_Dateiliste.m_Dateiliste.FirstOrDefault(i => CCompare.CompareNoCase(i.m_XmlFName.Value, CFileHelper.GetFilenameWithoutExtension(f.Name)) == 0), f))
                .ToList();
            var Fehler = new List<string>();
            for (int i = 0; i < Dateien.Count; i++)
            {
                if (cancelTokenSource.IsCancellationRequested)
                    return CSuccessResult.Fehler("abgebrochen");
                m_File = Dateien[i];
                SetProgress(100 * i / Dateien.Count, string.Format("{0} von {1}: {2}", i + 1, Dateien.Count, m_File.Name));
                CSuccessResult Res = base.DoAktualisierung();
                if (!CSuccessResult.Success(Res))
                    Fehler.Add(m_File.Name + ": " + CSuccessResult.GetFehlermeldung(Res));
            }
            m_File = null;
            if (Fehler.Count > 0)
                return CSuccessResult.Fehler(string.Join("\n", Fehler));
            return CSuccessResult.OK(Dateien.Count == 0 ? "keine geänderten Dateien" : Dateien.Count + " Datei(en) gesendet");
        }
    }
}
