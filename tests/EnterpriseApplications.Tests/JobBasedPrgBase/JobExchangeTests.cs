/*
 * Tests the job exchange steps against StandInServer. InitializeAsync starts a fresh server for
 * each test and writes its URL and login into the shared CZugangsdaten; DisposeAsync stops it.
 * Each exchange test builds a CSchritt holding a CListe file list plus a fetch or send step that
 * uses that list. Starte then runs the step and polls until nothing is running or waiting, and the
 * test compares the local ProjektePC or ProjekteMobil folder with the server's files folder.
 * ServerDatei and Datei write files with set UTC write times, because which copy wins depends on
 * those times. The last test checks the marker files beside a saved document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using global::JobBasedPrgBase;
using global::JobBasedPrgBase.Datenaktualisierung;
using global::ObbeNex.AcrIOReplacement;
using global::ObbeNex.AssistentBase;
using global::ObbeNex.Base;
using global::ObbeNex.DocView;
using global::WebServerBase.Assistenten;
using global::WebServerBase.Datenaktualisierung;
using global::WebServerBase.Zugangsdaten;
using Microsoft.AspNetCore.Builder;
using EnterpriseApplications.Tests.WebServer;
using Xunit;

namespace EnterpriseApplications.Tests.JobBasedPrgBase
{
    /// <summary>
    /// The job exchange of the job-based apps (001): new jobs from the PC into ProjektePC, edited
    /// jobs from ProjekteMobil to the PC, and the marker files beside a job document. The server is
    /// the stand-in (stubs/WebServer) on a free loopback port with a copy of its seed data.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class JobExchangeTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own server and its own
        /// copy of the seed data.
        /// </summary>
        readonly StandInServer m_Server = new StandInServer();
        string m_Data => m_Server.m_Data;

        public async Task InitializeAsync()
        {
            await m_Server.Start();
            // Only the first URL is set, and the second is empty. The login is one the server's
            // seed data accepts, and one test changes the password to make the login fail.
            CZugangsdaten.Current.m_Url1 = m_Server.m_Url;
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = "max";
            CZugangsdaten.Current.m_Password = "geheim";
        }

        public async Task DisposeAsync()
        {
            await m_Server.Stop();
        }

        /// <summary>
        /// The extension decides which files in the folder count as job documents. There is no view
        /// and no new-document wizard.
        /// </summary>
        class CJobDoc : CJobBasedDocBase
        {
            readonly string m_Ext;
            public CJobDoc(string Ext) { m_Ext = Ext; }
            public override CView CreateView() => null;
            public override string GetProjektFilesExtension() => m_Ext;
            public override string GetProjektTitle() => "Job";
            protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() => null;
        }

        class CListe : CDatenaktualisierung_Dateiliste_Jobs
        {
            /// <summary>
            /// m_bSrcDateilistePC picks the command: the PC list is "XamFileListJobsAuftrag" and
            /// the mobile list is "XamFileListJobsBautagebuch". The network config stays null.
            /// </summary>
            public CListe(CAssistentSchritt_DatenaktualisierungBase p, bool bVomPC) : base(p) { m_bSrcDateilistePC = bVomPC; }
            public override string GetCommand() => m_bSrcDateilistePC ? "XamFileListJobsAuftrag" : "XamFileListJobsBautagebuch";
            protected override CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig() => null;
        }

        class CHole : CDatenaktualisierung_DateiContent_JobVomPC
        {
            /// <summary>
            /// Fetches .xmfa jobs from the PC, checked against the file list it is given.
            /// </summary>
            public CHole(CAssistentSchritt_DatenaktualisierungBase p, CListe l) : base(new CJobDoc("xmfa"), p, l) { }
            public override string GetCommand() => "XamFileJobVomPCAuftrag";
            protected override CInfoUeberJobBasedPrgDatenstand GetInfoUeberDatenstand() => null;
        }

        class CSende : CDatenaktualisierung_DateiContent_SendeJobZumPC
        {
            /// <summary>
            /// Sends .xmfbtb jobs from the mobile folder, checked against the server's mobile file
            /// list.
            /// </summary>
            public CSende(CAssistentSchritt_DatenaktualisierungBase p, CListe l) : base(new CJobDoc("xmfbtb"), p, l) { }
            public override string GetCommand() => "XamFileJobZumPCBautagebuch";
            protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand() => null;
        }

        class CSchritt : CAssistentSchritt_Datenaktualisierung
        {
            /// <summary>
            /// The test's own steps. AppendAktualisierungen adds them in this order, so each test
            /// adds the list before the step that uses it.
            /// </summary>
            public readonly List<CDatenaktualisierungBase> m_Eigene = new List<CDatenaktualisierungBase>();
            public CSchritt() : base(null, "Test") { }
            /// <summary>
            /// No access right is checked for this step.
            /// </summary>
            public override bool MitZugangsrecht() => false;
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array) => Array.AddRange(m_Eigene);
        }

        /// <summary>
        /// The write time is set after the content, because writing the file would move it again.
        /// </summary>
        string ServerDatei(string Ordner, string Name, DateTime Utc, string Inhalt = "<data/>")
        {
            string f = Path.Combine(m_Data, "files", Ordner, Name);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, Inhalt);
            File.SetLastWriteTimeUtc(f, Utc);
            return f;
        }

        /// <summary>
        /// Formats both times the same way, so the assertions compare them to the millisecond.
        /// </summary>
        static string Zeit(DateTime Utc) => Utc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

        static MFFSFile Datei(string Ordner, string Name, DateTime Utc)
        {
            // CreateSubdirectory makes sure the folder exists before the file is created in it.
            MFFSFile f = MFFSFileSystem.Current.AppData.CreateSubdirectory(Ordner).CreateFile(Name);
            File.WriteAllText(f.FullName, "<data/>");
            File.SetLastWriteTimeUtc(f.FullName, Utc);
            return f;
        }

        static void Leere(string Ordner)
        {
            // Deletes every file in the folder, creating the folder first if needed, so each test
            // starts from an empty job folder.
            foreach (MFFSFile f in MFFSFileSystem.Current.AppData.CreateSubdirectory(Ordner).Files)
                f.DeleteIfExists();
        }

        static void Starte(CSchritt Schritt)
        {
            // Polls every 20 ms for up to 15 seconds. The assertion fails if any step is still
            // running or waiting after that.
            Schritt.StarteTasks();
            var Uhr = Stopwatch.StartNew();
            while (Schritt.m_Aktualisierungen.Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 15000)
                Thread.Sleep(20);
            Assert.DoesNotContain(Schritt.m_Aktualisierungen, a => a.IstRunningOderWartestellung());
        }

        [Fact]
        public void NeueJobsVomPC_LaedtFehlendeUndAeltereInProjektePC()
        {
            string PC = CJobBasedDocBase.PfadProjektePC;
            Leere(PC);
            // The server copies are dated one hour ago.
            DateTime Z = DateTime.UtcNow.AddHours(-1);
            // The seed job on the server is reused as the content, so a fetched copy can be told
            // apart from a local "<data/>".
            string Auftrag = File.ReadAllText(Path.Combine(m_Data, "files", "JobsAuftrag", "4711.xmfa"));
            ServerDatei("JobsAuftrag", "4711.xmfa", Z, Auftrag);
            ServerDatei("JobsAuftrag", "Aktuell.xmfa", Z, Auftrag);
            ServerDatei("JobsAuftrag", "Veraltet.xmfa", Z, Auftrag);
            // Aktuell is 5 minutes newer locally and stays. Veraltet is 5 minutes older and is
            // replaced. 4711 is missing locally and is fetched.
            Datei(PC, "Aktuell.xmfa", Z.AddMinutes(5));
            Datei(PC, "Veraltet.xmfa", Z.AddMinutes(-5));
            var Schritt = new CSchritt();
            var Liste1 = new CListe(Schritt, true);
            var Hole = new CHole(Schritt, Liste1);
            // The list comes before the fetch step, which uses it.
            Schritt.m_Eigene.AddRange(new CDatenaktualisierungBase[] { Liste1, Hole });
            Starte(Schritt);

            // On failure, the step's status text is shown as the message.
            Assert.True(Hole.IstErfolgreich(), Hole.GetStatus());
            // The missing and the older copy come with the server's content and time; the newer one stays.
            MFFSDirectory Dir = MFFSFileSystem.Current.AppData.CreateSubdirectory(PC);
            foreach (string Name in new[] { "4711.xmfa", "Veraltet.xmfa" })
            {
                Assert.Equal(Auftrag, File.ReadAllText(Dir.GetFile(Name).FullName));
                Assert.Equal(Zeit(Z), Zeit(Dir.GetFile(Name).GetLastWriteTimeUTC()));
            }
            Assert.Equal("<data/>", File.ReadAllText(Dir.GetFile("Aktuell.xmfa").FullName));
        }

        [Fact]
        public void MobileJobsZumPC_SendetNurUngesicherte_UndSchreibtSyncDanach()
        {
            string M = CJobBasedDocBase.PfadProjekteMobil;
            Leere(M);
            // The local files are dated ten minutes ago.
            DateTime Jetzt = DateTime.UtcNow.AddMinutes(-10);
            Datei(M, "Unbekannt.xmfbtb", Jetzt);
            Datei(M, "Geaendert.xmfbtb", Jetzt);
            Datei(M, "Gesichert.xmfbtb", Jetzt);
            // The sync marker is one minute newer than the document, so the document counts as
            // saved and is not sent.
            Datei(M, "Gesichert.xmfbtb.sync", Jetzt.AddMinutes(1));
            Datei(M, "NachSyncBearbeitet.xmfbtb", Jetzt);
            // The sync marker is one minute older, so the document was edited after its last sync
            // and is sent.
            Datei(M, "NachSyncBearbeitet.xmfbtb.sync", Jetzt.AddMinutes(-1));
            // At 46 days old, the document is neither sent nor given a sync marker.
            Datei(M, "ZuAlt.xmfbtb", Jetzt.AddDays(-46));
            Datei(M, "AmServerNeuer.xmfbtb", Jetzt);
            string AmServer = Path.Combine("JobsBautagebuch", "max");
            // The server copy is one minute older ("alt"), so it is overwritten with the local
            // "<data/>".
            ServerDatei(AmServer, "Geaendert.xmfbtb", Jetzt.AddMinutes(-1), "alt");
            // The server copy is one minute newer ("neuer"). It stays as it is, and the local file
            // gets no sync marker.
            ServerDatei(AmServer, "AmServerNeuer.xmfbtb", Jetzt.AddMinutes(1), "neuer");
            var Schritt = new CSchritt();
            var Liste1 = new CListe(Schritt, false);
            var Sende = new CSende(Schritt, Liste1);
            Schritt.m_Eigene.AddRange(new CDatenaktualisierungBase[] { Liste1, Sende });
            Starte(Schritt);

            Assert.True(Sende.IstErfolgreich(), Sende.GetStatus());
            string ServerDir = Path.Combine(m_Data, "files", AmServer);
            // The server folder ends up with exactly these four names, sorted. Gesichert and ZuAlt
            // are absent.
            Assert.Equal(new[] { "AmServerNeuer.xmfbtb", "Geaendert.xmfbtb", "NachSyncBearbeitet.xmfbtb", "Unbekannt.xmfbtb" },
                Directory.GetFiles(ServerDir).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("<data/>", File.ReadAllText(Path.Combine(ServerDir, "Geaendert.xmfbtb")));
            Assert.Equal("neuer", File.ReadAllText(Path.Combine(ServerDir, "AmServerNeuer.xmfbtb")));
            MFFSDirectory Dir = MFFSFileSystem.Current.AppData.CreateSubdirectory(M);
            foreach (string Name in new[] { "Unbekannt", "Geaendert", "NachSyncBearbeitet" })
                Assert.True(Dir.GetFile(Name + ".xmfbtb.sync").GetLastWriteTimeUTC() >= Dir.GetFile(Name + ".xmfbtb").GetLastWriteTimeUTC(), Name);
            Assert.False(Dir.FileExists("ZuAlt.xmfbtb.sync"));
            Assert.False(Dir.FileExists("AmServerNeuer.xmfbtb.sync"));
        }

        [Fact]
        public void FehlgeschlageneDateiliste_BeendetDenAbgleichMitFehler()
        {
            string PC = CJobBasedDocBase.PfadProjektePC;
            Leere(PC);
            // A wrong password makes the file list fail with the login error. The fetch step
            // depends on the list, so it fails with "Dateiliste nicht geladen" and writes nothing.
            CZugangsdaten.Current.m_Password = "falsch";
            var Schritt = new CSchritt();
            var Liste1 = new CListe(Schritt, true);
            var Hole = new CHole(Schritt, Liste1);
            Schritt.m_Eigene.AddRange(new CDatenaktualisierungBase[] { Liste1, Hole });
            Starte(Schritt);

            Assert.Contains("Login oder Passwort falsch", Liste1.GetStatus());
            Assert.True(Hole.IstFehlgeschlagen());
            Assert.Contains("Dateiliste nicht geladen", Hole.GetStatus());
            Assert.Empty(MFFSFileSystem.Current.AppData.CreateSubdirectory(PC).Files);
        }

        [Fact]
        public void Dokument_Markerdateien_TmpsavBeimAendern_LastOpened_SpeichernLoeschtSyncTmpsavMail()
        {
            Leere(CJobBasedDocBase.PfadProjekteMobil);
            // The file name is set before the document folder is read and the first save is made.
            var Doc = new CJobDoc("xjob") { m_Filename = "Doku.xjob" };
            MFFSDirectory Dir = Doc.GetDocumentFolder();
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow("Doku.xjob")));
            MFFSFile Datei1 = Dir.GetFile("Doku.xjob");

            // Marking the document modified writes the .tmpsav draft with a delay, so the test
            // polls for up to 5 seconds.
            Doc.SetModified(true);
            var Uhr = Stopwatch.StartNew();
            while (!Dir.FileExists("Doku.xjob.tmpsav") && Uhr.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            Assert.True(Dir.FileExists("Doku.xjob.tmpsav"));
            // Clearing the modified flag removes the draft at once; the next line checks this
            // without waiting.
            Doc.SetModified(false);
            Assert.False(Dir.FileExists("Doku.xjob.tmpsav"));

            CJobBasedDocBase.AddLastOpenedFileFlagFor(Datei1);
            CJobBasedDocBase.AddSyncFileFor(Datei1);
            CJobBasedDocBase.AddEmailMarkFileFor(Datei1);
            // A draft is made again by hand, so that the next save must remove it too.
            using (Dir.CreateFile("Doku.xjob.tmpsav").OpenWrite()) { }
            Assert.True(Dir.FileExists("Doku.xjob.lastopened"));

            // A real save makes the document current again: the sync, draft and mail markers go.
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow("Doku.xjob")));
            Assert.False(Dir.FileExists("Doku.xjob.sync"));
            Assert.False(Dir.FileExists("Doku.xjob.tmpsav"));
            Assert.False(Dir.FileExists("Doku.xjob.mail"));
            // The last-opened flag is the only marker that survives the save.
            Assert.True(Dir.FileExists("Doku.xjob.lastopened"));
        }
    }
}
