using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    /// Fetches file contents: one file, or with m_Bulk several at once (file repeated). With m_Data
    /// the answer is XML read into it; without, the answer is the file itself.
    /// </summary>
    public class CDownloadTaskWebServer_DateiContent : CDownloadTaskWebServer
    {
        public string m_Command;
        public List<string> m_Dateinamen = new List<string>();
        public string m_SubDir = "";
        public DateTime? m_LokalZeitstempel;
        public CWebServerDataXml.T_SupportBulkDownload m_Bulk = CWebServerDataXml.T_SupportBulkDownload.Keine;
        public CWebServerDataXml m_Data;

        protected override string GetCommand()
        {
            return m_Command;
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            foreach (string Name in m_Dateinamen)
                HttpPostDataEntityArray.AddPostData("file", Name);
            if (!string.IsNullOrEmpty(m_SubDir))
                HttpPostDataEntityArray.AddPostData("subdir", m_SubDir);
            if (m_LokalZeitstempel.HasValue && !bResetAll)
                HttpPostDataEntityArray.AddPostData("zeitstempel", XmlElementDataValueZeitstempel.GetZeitstempelAsString(m_LokalZeitstempel.Value));
            if (m_Bulk != CWebServerDataXml.T_SupportBulkDownload.Keine)
                HttpPostDataEntityArray.AddPostData("bulk", ((int)m_Bulk).ToString());
            return true;
        }

        public override async Task<CSuccessResult> LoadFromTempFileAsync()
        {
            CSuccessResult Result = await base.LoadFromTempFileAsync().ConfigureAwait(false);
            if (!CSuccessResult.Success(Result) || m_Data == null)
                return Result;
            using (var Stream = m_TempFile.OpenRead())
                return m_Data.LoadFrom(Stream);
        }

        /// <summary>
        /// Puts the received file (a direct file answer) in place of Ziel.
        /// </summary>
        public void MoveTempFileTo(MFFSFile Ziel)
        {
            m_TempFile.MoveTo(Ziel.FullName);
            m_TempFile = null;
        }
    }
}

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// Bulk mode of a content step: one answer holds the data of all requested files and
    /// OnDataLoaded_Bulk stores it.
    /// </summary>
    public abstract class CSupportBulkDownload
    {
        public CWebServerDataXml.T_SupportBulkDownload m_SupportBulkDownload;

        public abstract CSuccessResult OnDataLoaded_Bulk(CDownloadTaskWebServer_DateiContent DownloadTask, List<string> FNamen);
    }

    /// <summary>
    /// Downloads the files of a file list step into AppData/GetSubDirName() as name.GetExtension():
    /// every file that is missing locally or older than on the server (all with "reset all").
    /// The server answers with the file itself.
    /// </summary>
    public abstract class CDatenaktualisierung_StammdatenDateiContent : CDatenaktualisierungBase
    {
        protected CDatenaktualisierung_Dateiliste m_Dateiliste;
        protected CSupportBulkDownload m_SupportBulkDownload;
        /// <summary>Only files held locally are updated (others as UpdateNonExistentFile decides).</summary>
        public bool m_bUpdateOnlyExistentFiles;

        protected CDatenaktualisierung_StammdatenDateiContent(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent)
        {
            m_Dateiliste = _Dateiliste;
        }

        public abstract string GetCommand();
        protected abstract string GetSubDirName();
        protected abstract string GetExtension();

        /// <summary>The local file of a listed name: the name with GetExtension().</summary>
        protected virtual string GetLokalerDateiname(string Name)
        {
            return Name + "." + GetExtension();
        }

        /// <summary>The one file of this kind, or null when all files of the list are fetched.</summary>
        protected virtual string GetDefaultDateiname()
        {
            return null;
        }

        /// <summary>The XML the server answers with; null when the answer is the file itself.</summary>
        protected virtual CWebServerDataXml GetWebServerDataXml(CDownloadTask Task)
        {
            return null;
        }

        protected virtual bool UpdateNonExistentFile(string SubDir, string FileName)
        {
            return !m_bUpdateOnlyExistentFiles;
        }

        /// <summary>
        /// Last changes to the list of names to fetch; by default only the default file is kept
        /// when there is one.
        /// </summary>
        protected virtual void AnpassenDownloadDateiliste(List<string> DownloadDateiliste, IEnumerable<MFFSFile> LokalFiles, bool bHasFiles)
        {
            string Default = GetDefaultDateiname();
            if (Default != null)
                DownloadDateiliste.RemoveAll(n => CCompare.CompareNoCase(n, Default) != 0);
        }

        internal MFFSDirectory GetDir(IEnumerable<string> SubDir)
        {
            MFFSDirectory Dir = MFFSFileSystem.Current.AppData.CreateSubdirectory(GetSubDirName());
            foreach (string s in SubDir)
                Dir = Dir.CreateSubdirectory(s);
            return Dir;
        }

        /// <summary>
        /// Waits for the file list; when it failed, this step fails too.
        /// </summary>
        protected override bool CanStartTaskNow()
        {
            if (m_Dateiliste.IstRunningOderWartestellung())
                return false;
            if (!m_Dateiliste.IstErfolgreich())
            {
                // A list skipped for the same reason (switched off, no access right) is no error: the base says why.
                if (base.CanStartTaskNow())
                    OnNewStatus(T_DatenaktualisierungStatus.Fehler, "Dateiliste nicht geladen");
                return false;
            }
            return base.CanStartTaskNow();
        }

        protected override CSuccessResult DoAktualisierung()
        {
            MFFSDirectory Dir = GetDir(new string[0]);
            List<MFFSFile> LokalFiles = Dir.Files.ToList();
            var DownloadDateiliste = new List<string>();
            foreach (XmlElement_Dateiliste_Item Item in m_Dateiliste.m_Dateiliste)
            {
                if (Item.m_XmlIsDirectory.Value)
                    continue;
                string Name = Item.m_XmlFName.Value;
                MFFSFile Lokal = Dir.CreateFile(GetLokalerDateiname(Name));
                bool bLaden = Lokal.Exists
                    ? m_bResetAll || Lokal.LastWriteTime.ToUniversalTime() < Item.m_XmlZeitstempel.Value.ToUniversalTime().AddSeconds(-2)
                    : UpdateNonExistentFile(GetSubDirName(), Name);
                if (bLaden)
                    DownloadDateiliste.Add(Name);
            }
            AnpassenDownloadDateiliste(DownloadDateiliste, LokalFiles, LokalFiles.Count > 0);
            // A name may come from the list and from AnpassenDownloadDateiliste: fetch it once
            // (in bulk, two documents of one name would overwrite each other).
            DownloadDateiliste = DownloadDateiliste.Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();
            // A name both the list and the adjustment add (a new month) is fetched once: a bulk answer fills it once.
            DownloadDateiliste = DownloadDateiliste.Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();

            var NichtSynchronisiert = new List<(string, CSuccessResult)>();
            DoAktualisierung(DownloadDateiliste, NichtSynchronisiert);
            if (NichtSynchronisiert.Count == 0)
                return CSuccessResult.OK(DownloadDateiliste.Count + " Dateien");
            return CSuccessResult.Fehler(string.Join("\n", NichtSynchronisiert.Select(n => n.Item1 + ": " + CSuccessResult.GetFehlermeldung(n.Item2))));
        }

        /// <summary>
        /// Fetches the names: in one bulk request when m_SupportBulkDownload is set, else one by
        /// one. Names that fail go to NichtSynchronisiert with the reason.
        /// </summary>
        protected virtual void DoAktualisierung(List<string> DownloadDateiliste, List<(string, CSuccessResult)> NichtSynchronisiert)
        {
            if (m_SupportBulkDownload != null)
            {
                if (DownloadDateiliste.Count == 0)
                    return;
                using (CDownloadTaskWebServer_DateiContent Task = CreateDateiContentTask(DownloadDateiliste, new string[0]))
                {
                    Task.m_Bulk = m_SupportBulkDownload.m_SupportBulkDownload;
                    CSuccessResult Result = Lade(Task);
                    if (CSuccessResult.Success(Result))
                        Result = m_SupportBulkDownload.OnDataLoaded_Bulk(Task, DownloadDateiliste);
                    if (!CSuccessResult.Success(Result))
                        NichtSynchronisiert.AddRange(DownloadDateiliste.Select(n => (n, Result)));
                }
                return;
            }
            for (int i = 0; i < DownloadDateiliste.Count; i++)
            {
                SetProgress(100 * i / DownloadDateiliste.Count, DownloadDateiliste[i]);
                CSuccessResult Result = LadeDatei(new string[0], DownloadDateiliste[i]);
                if (!CSuccessResult.Success(Result))
                    NichtSynchronisiert.Add((DownloadDateiliste[i], Result));
            }
        }

        CDownloadTaskWebServer_DateiContent CreateDateiContentTask(List<string> Namen, IList<string> SubDir)
        {
            var Task = new CDownloadTaskWebServer_DateiContent { m_Command = GetCommand(), m_Dateinamen = Namen, m_SubDir = string.Join("/", SubDir), bResetAll = m_bResetAll };
            Task.m_Data = GetWebServerDataXml(Task);
            if (Namen.Count == 1)
            {
                MFFSFile Lokal = GetDir(SubDir).CreateFile(GetLokalerDateiname(Namen[0]));
                if (Lokal.Exists)
                    Task.m_LokalZeitstempel = Lokal.LastWriteTime.ToUniversalTime();
            }
            return Task;
        }

        CSuccessResult Lade(CDownloadTaskWebServer_DateiContent Task)
        {
            Task<bool> Download = Task.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
            Download.Wait();
            if (!Download.Result)
                return CSuccessResult.Fehler(Task.m_Fehlermeldung);
            Task<CSuccessResult> Load = Task.LoadFromTempFileAsync();
            Load.Wait();
            return Load.Result;
        }

        /// <summary>
        /// Fetches one file of the sub-folder path SubDir and stores it (OnDateiGeladen).
        /// </summary>
        internal CSuccessResult LadeDatei(IList<string> SubDir, string Name)
        {
            using (CDownloadTaskWebServer_DateiContent Task = CreateDateiContentTask(new List<string> { Name }, SubDir))
            {
                CSuccessResult Result = Lade(Task);
                if (!CSuccessResult.Success(Result))
                    return Result;
                return OnDateiGeladen(Task, GetDir(SubDir), Name);
            }
        }

        /// <summary>
        /// Stores a fetched file as Dir/GetLokalerDateiname(Name).
        /// </summary>
        protected virtual CSuccessResult OnDateiGeladen(CDownloadTaskWebServer_DateiContent Task, MFFSDirectory Dir, string Name)
        {
            Task.MoveTempFileTo(Dir.CreateFile(GetLokalerDateiname(Name)));
            return CSuccessResult.OK();
        }

        internal CDatenaktualisierungNetworkProperty GetNetwork_H() { return GetNetwork(); }
        internal bool HabeZugangsrecht_H() { return HabeZugangsrecht(); }
        internal CDatenaktualisierung_Dateiliste Dateiliste_H => m_Dateiliste;
    }

    /// <summary>
    /// A content step whose server answers with XML (GetWebServerDataXml) that OnDataLoaded
    /// stores as a local document named FName.
    /// </summary>
    public abstract class CDatenaktualisierung_StammdatenDateiContent_MFBase : CDatenaktualisierung_StammdatenDateiContent
    {
        protected CDatenaktualisierung_StammdatenDateiContent_MFBase(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent, _Dateiliste)
        {
        }

        protected abstract override CWebServerDataXml GetWebServerDataXml(CDownloadTask Task);

        protected abstract CSuccessResult OnDataLoaded(CDownloadTaskWebServer_DateiContent DownloadTask, string FName);

        protected override CSuccessResult OnDateiGeladen(CDownloadTaskWebServer_DateiContent Task, MFFSDirectory Dir, string Name)
        {
            return OnDataLoaded(Task, Name);
        }
    }

    /// <summary>
    /// A step that fetches one listed file into a sub-folder, with the command and storage of a
    /// content step.
    /// </summary>
    public class CDatenaktualisierung_DateiContentHelper : CDatenaktualisierungBase
    {
        public string m_Bezeichnung = "Datei herunterladen";
        readonly List<string> m_SubDir;
        readonly XmlElement_Dateiliste_Item m_Item;
        readonly CDatenaktualisierung_StammdatenDateiContent m_DateiContent;

        public CDatenaktualisierung_DateiContentHelper(CAssistentSchritt_DatenaktualisierungBase _Parent, List<string> _SubDir, XmlElement_Dateiliste_Item _Item, CDatenaktualisierung_StammdatenDateiContent _DateiContent) : base(_Parent)
        {
            m_SubDir = _SubDir;
            m_Item = _Item;
            m_DateiContent = _DateiContent;
        }

        public override string GetBezeichnung()
        {
            return m_Bezeichnung;
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return m_DateiContent.GetNetwork_H();
        }

        protected override bool HabeZugangsrecht()
        {
            return m_DateiContent.HabeZugangsrecht_H();
        }

        /// <summary>
        /// Waits for the content step's file list; when it failed, this step fails too.
        /// </summary>
        protected override bool CanStartTaskNow()
        {
            CDatenaktualisierung_Dateiliste Dateiliste = m_DateiContent.Dateiliste_H;
            if (Dateiliste.IstRunningOderWartestellung())
                return false;
            if (!Dateiliste.IstErfolgreich())
            {
                OnNewStatus(T_DatenaktualisierungStatus.Fehler, "Dateiliste nicht geladen");
                return false;
            }
            return base.CanStartTaskNow();
        }

        protected override CSuccessResult DoAktualisierung()
        {
            m_DateiContent.SetUrlData(this);
            return m_DateiContent.LadeDatei(m_SubDir, m_Item.m_XmlFName.Value);
        }
    }
}
