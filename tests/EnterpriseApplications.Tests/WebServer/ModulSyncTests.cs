/*
 * Runs the PelbeRen modules' own update steps against the WebServer that StandInServer starts for
 * each test. It checks both the app's local documents and the files in the server's data copy.
 * Each test clears the local files it depends on, then calls Sync with the updates it needs, using
 * the logins max or karl. For round trips, the test changes local or server data between two Sync
 * calls. Sync writes the connection settings into the global CZugangsdaten.Current, which is why
 * the class joins the ObbeNexAppData collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using global::ObbeNex.Base;
using global::PelbeRen.Anrufmonitor.Datenaktualisierung;
using global::PelbeRen.Anrufmonitor.DocView;
using global::PelbeRen.BstPlaner.Datenaktualisierung;
using global::PelbeRen.BstPlaner.DocView;
using global::PelbeRen.FotoDoku.Datenaktualisierung;
using global::PelbeRen.FotoDoku.DocView;
using global::PelbeRen.FotoDoku.XmlElement;
using global::PelbeRen.InterneMail.Datenaktualisierung;
using global::PelbeRen.InterneMail.DocView;
using global::PelbeRen.InterneMail.XMLElement;
using global::PelbeRen.Prospekte.Datenaktualisierung;
using global::PelbeRen.Termine.Datenaktualisierung;
using global::PelbeRen.Termine.DocView;
using global::PelbeRen.Termine.XMLElement;
using global::PelbeRen.ZeitmgmtBase.Datenaktualisierung;
using global::PelbeRen.ZeitmgmtBase.DocView;
using global::WebServerBase.Assistenten;
using global::WebServerBase.Datenaktualisierung;
using global::WebServerBase.Zugangsdaten;
using Xunit;

namespace EnterpriseApplications.Tests.WebServer
{
    /// <summary>The PelbeRen modules' own update steps against the stand-in server (a copy of its seed data, free loopback port).</summary>
    [Collection("ObbeNexAppData")]
    public class ModulSyncTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own data
        /// copy and port.
        /// </summary>
        readonly StandInServer m_Server = new StandInServer();
        /// <summary>
        /// Root folder of the server's data copy. Tests read it to see what the server stored.
        /// </summary>
        string m_Data => m_Server.m_Data;

        /// <summary>
        /// Runs before each test. The server must be started before Sync reads m_Url.
        /// </summary>
        public async Task InitializeAsync()
        {
            await m_Server.Start();
        }

        /// <summary>
        /// Runs after each test. It stops the server and deletes its data copy.
        /// </summary>
        public async Task DisposeAsync()
        {
            await m_Server.Stop();
        }

        /// <summary>
        /// Update step whose list of updates comes from the delegate passed to Sync.
        /// AppendAktualisierungen passes the step itself as well, so the updates can be built with
        /// it as their parent. The step reports MitZugangsrecht and IsForeground as true.
        /// </summary>
        class CSchritt : CAssistentSchritt_Datenaktualisierung
        {
            readonly Action<CSchritt, List<CDatenaktualisierungBase>> m_Add;
            public CSchritt(Action<CSchritt, List<CDatenaktualisierungBase>> Add) : base(null, "Test") { m_Add = Add; }
            public override bool MitZugangsrecht() => true;
            public override bool IsForeground() => true;
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array) => m_Add(this, Array);
        }

        /// <summary>Runs the steps as the direct update does (access rights first) and asserts that all succeeded.</summary>
        void Sync(string Login, string Pwd, Action<CSchritt, List<CDatenaktualisierungBase>> Add)
        {
            // Every connection field is set each time, because CZugangsdaten.Current is shared and
            // other tests change it. Clearing m_Url2 stops a second URL from an earlier test from
            // staying in place.
            CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
            CZugangsdaten.Current.m_Url1 = m_Server.m_Url;
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = Login;
            CZugangsdaten.Current.m_Password = Pwd;
            var Schritt = new CSchritt(Add);
            // StarteTasks returns while the updates are still working. The loop polls every 20 ms
            // until no update is running or waiting, and gives up after 20 s.
            Schritt.StarteTasks();
            var Uhr = System.Diagnostics.Stopwatch.StartNew();
            while (Schritt.m_Aktualisierungen.Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 20000)
                Thread.Sleep(20);
            // Any update that did not succeed fails the test, and the message shows its name and
            // status.
            Assert.All(Schritt.m_Aktualisierungen, a => Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus()));
        }

        /// <summary>The planner months are fetched (bulk) into the month files.</summary>
        [Fact]
        public void BstPlaner_MonthFilesArrive()
        {
            // The local month folder is deleted, so the month read afterwards must come from this
            // sync.
            string Lokal = Path.Combine(global::ObbeNex.AcrIOReplacement.MFFSFileSystem.Current.AppData.FullName, CBstPlanerMonatDoc.BasePath);
            if (Directory.Exists(Lokal))
                Directory.Delete(Lokal, true);
            Sync("max", "geheim", CAktualisierungDirect_BstPlaner.AddTo);
            var Monat = new CBstPlanerMonatDoc(new global::PelbeRen.Termine.Base.CMonatJahr(2026, 12));
            Assert.True(CSuccessResult.Success(Monat.OnOpenDocumentNow()));
            // December 2026 holds two entries, the second with an empty note, and the check also
            // tests their order.
            Assert.Equal(new[] { "Kran ab 8 Uhr vor Ort", "" }, Monat.m_XmlData.GetList().Select(j => j.m_XmlPlanerNotiz.Value));
        }

        /// <summary>A mail written by max reaches karl; karl's read flag comes back to max.</summary>
        [Fact]
        public void IMail_SentReceivedAndReadFlagReturns()
        {
            // Max's mailbox starts from an empty file.
            new CInterneMailDoc().GetFile().DeleteIfExists();
            var Doc = new CInterneMailDoc();
            Doc.NeueMail(new XmlElementInterneMailItem { m_XmlGuid = { Value = "t-1" }, m_XmlSender = { Value = "Huber Max (M)" }, m_XmlEmpfaenger = { Value = "Schmid Karl (A)" }, m_XmlNachricht = { Value = "Gerüst steht" } });
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow()));
            Sync("max", "geheim", CAktualisierungDirect_IMail.AddTo);
            Assert.True(CSuccessResult.Success(Doc.Laden()));
            // After the sync the outbox is empty and the mailbox holds three mails.
            Assert.Empty(Doc.m_XmlAusgang.GetList());
            Assert.Equal(3, Doc.m_XmlMails.GetList().Count);

            // Max's file is moved aside, so karl syncs into an empty local mailbox at the same
            // path. It is moved back before max syncs again.
            File.Move(Doc.GetFile().FullName, Doc.GetFile().FullName + ".max", true);
            Sync("karl", "chef", CAktualisierungDirect_IMail.AddTo);
            var Karl = new CInterneMailDoc();
            Assert.True(CSuccessResult.Success(Karl.Laden()));
            // Karl marks the mail as read and saves it locally. His second sync sends the flag to
            // the server.
            Assert.True(Karl.MarkiereGelesen(Karl.m_XmlMails.GetList().Single(m => m.m_XmlNachricht.Value == "Gerüst steht")));
            Assert.True(CSuccessResult.Success(Karl.OnSaveDocumentNow()));
            Sync("karl", "chef", CAktualisierungDirect_IMail.AddTo);

            File.Move(Doc.GetFile().FullName + ".max", Doc.GetFile().FullName, true);
            // Max's next sync brings the read flag back to the mail with Guid t-1.
            Sync("max", "geheim", CAktualisierungDirect_IMail.AddTo);
            Assert.True(CSuccessResult.Success(Doc.Laden()));
            Assert.True(Doc.m_XmlMails.GetList().Single(m => m.m_XmlGuid.Value == "t-1").m_XmlGelesen.Value);
        }

        /// <summary>The maintenance names for the target selection arrive; a documentation for one is uploaded and stored at the server.</summary>
        [Fact]
        public void FotoDoku_TargetNamesArrive_DocumentationIsUploaded()
        {
            // The first sync fetches the list of maintenance names. Single requires exactly one
            // name, and that name becomes the target.
            Sync("max", "geheim", (s, l) => l.Add(new CDatenaktualisierung_FilenameList_MFW(s)));
            var Namen = new CDocument_FilenameList_MFW();
            Assert.True(CSuccessResult.Success(Namen.OnOpenDocumentNow()));
            string Ziel = Namen.m_XmlDateiliste.GetList().Single().m_XmlFName.Value;

            var Doc = new CFotoDokuDoc();
            Doc.GetFile().DeleteIfExists();
            var Item = new XmlElement_FotoDokuItem();
            // The target type is taken from the names document, so the item matches the list the
            // name came from.
            Item.m_XmlZielInfo.m_XmlTyp.Value = Namen.GetZielTyp();
            Item.m_XmlZielInfo.m_XmlName.Value = Ziel;
            Item.m_XmlSingleItemArray.GetList().Add(new XmlElement_FotoDoku_SingleItem { m_XmlSingleText = { Value = "Rinne undicht" } });
            Doc.m_FotoDoku.GetList().Add(Item);
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow()));
            // The second sync uploads the documentation and marks it in the local file.
            Sync("max", "geheim", (s, l) => CAktualisierungDirect_FotoDoku.AddTo(s, l));

            Assert.True(CSuccessResult.Success(Doc.OnOpenDocumentNow()));
            Assert.Equal(1u, Doc.m_FotoDoku.GetList().Single().m_XmlStatusSync.Value);
            // The server writes one folder per documentation under fotodoku. The folder holds
            // Ziel.xml for the target, Teil_1.xml for the first part and a Done file. Single
            // requires exactly one folder.
            string Dir = Directory.GetDirectories(Path.Combine(m_Data, "fotodoku")).Single();
            Assert.Contains(Ziel, File.ReadAllText(Path.Combine(Dir, "Ziel.xml")));
            Assert.Contains("Rinne undicht", File.ReadAllText(Path.Combine(Dir, "Teil_1.xml")));
            Assert.True(File.Exists(Path.Combine(Dir, "Done")));
        }

        /// <summary>The time master data arrive; a new time sheet is sent and comes back in the server's list.</summary>
        [Fact]
        public void Zeit_MasterDataArrive_NewSheetComesBackFromTheServer()
        {
            // Users, sites and time master data are fetched in one sync.
            Sync("max", "geheim", (s, l) => l.AddRange(new CDatenaktualisierungBase[] { new CDatenaktualisierung_Nutzer(s), new CDatenaktualisierung_Baustellen(s), new CDatenaktualisierung_StammdatenZeit(s) }));
            var Zeit = new CStammdatenZeitDoc();
            Assert.True(CSuccessResult.Success(Zeit.OnOpenDocumentNow()));
            Assert.Contains("Dachrinne montieren", Zeit.m_DatenTaetigkeiten.GetList().Select(t => t.m_XmlName.Value));
            var Nutzer = new CNutzerDoc();
            Assert.True(CSuccessResult.Success(Nutzer.OnOpenDocumentNow()));
            Assert.Contains("Huber Max (M)", Nutzer.m_Daten.GetList().Select(n => n.m_XmlName.Value));

            var Doc = new global::PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelDoc();
            // With the local sheet file deleted, the first StdZettel sync fills it only from the
            // server's list.
            Doc.GetFile().DeleteIfExists();
            Sync("max", "geheim", global::PelbeRen.ZeitmgmtStdZettel.Datenaktualisierung.CAktualisierungDirect_StdZettel.AddTo);
            Assert.True(CSuccessResult.Success(Doc.OnOpenDocumentNow()));
            var Neu = new global::PelbeRen.ZeitmgmtStdZettel.XMLElement.XmlElementStdZettelItem { m_XmlGuid = { Value = "neu-1" }, m_XmlTaetigkeit = { Value = "Fahrt" } };
            Neu.m_XmlDatum.Value = new T_Datum(14, 12, 2026);
            Neu.m_XmlZeitspanne.Value = 2;
            Doc.m_Data.GetList().Add(Neu);
            // The sheet is saved locally, and the next sync sends it and downloads the list again.
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow(Doc.m_Filename)));
            Sync("max", "geheim", global::PelbeRen.ZeitmgmtStdZettel.Datenaktualisierung.CAktualisierungDirect_StdZettel.AddTo);
            Assert.True(CSuccessResult.Success(Doc.OnOpenDocumentNow()));
            // The two sheets from the seed data come first and the new one last. After the
            // download every sheet, the new one included, is flagged as coming from the server.
            Assert.Equal(new[] { "Dach decken", "Gerüst auf-/abbauen", "Fahrt" }, Doc.m_Data.GetList().Select(z => z.m_XmlTaetigkeit.Value));
            Assert.All(Doc.m_Data.GetList(), z => Assert.True(z.m_XmlIstItemVomServer.Value));
            // The server keeps max's sheets in docs/XamStdZettel/max.xml, where the Guid is
            // written as a G element.
            Assert.Contains("<G>neu-1</G>", File.ReadAllText(Path.Combine(m_Data, "docs/XamStdZettel/max.xml")));
        }

        /// <summary>The server's brochure list is browsed with its folders and one file is downloaded into its folder.</summary>
        [Fact]
        public void Dateibrowser_FileOfTheServerListIsDownloaded()
        {
            // Liste is captured inside the delegate so its file list can be checked after Sync
            // returns.
            CDatenaktualisierung_Dateiliste_Prospekte Liste = null;
            Sync("karl", "chef", (s, l) =>
            {
                // The flag keeps the network setting from skipping this update.
                l.Add(Liste = new CDatenaktualisierung_Dateiliste_Prospekte(s) { m_bIgnoreMeteredOderAusgeschaltet = true });
                var Ordner = Liste.m_Dateiliste;
                // The helper fetches Flachdach-Systeme from the Flachdach folder, using the
                // content update with Liste. Setting m_bUpdateOnlyExistentFiles to false allows
                // downloading a file that does not exist locally yet.
                l.Add(new CDatenaktualisierung_DateiContentHelper(s, new List<string> { "Flachdach" }, new global::WebServerBase.XMLElement.XmlElement_Dateiliste_Item { m_XmlFName = { Value = "Flachdach-Systeme" } },
                    new CDatenaktualisierung_DateiContent_Prospekte(s, Liste) { m_bUpdateOnlyExistentFiles = false }) { m_bIgnoreMeteredOderAusgeschaltet = true });
            });
            // The top level of the list holds exactly one folder, Flachdach.
            Assert.Equal("Flachdach", Liste.m_Dateiliste.Single().m_XmlFName.Value);
            string Datei = Path.Combine(global::ObbeNex.AcrIOReplacement.MFFSFileSystem.Current.AppData.FullName, "Prospekte", "Flachdach", "Flachdach-Systeme.pdf");
            // The downloaded file must match the server's copy byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_Data, "files/Prospekte/Flachdach/Flachdach-Systeme.pdf")), File.ReadAllBytes(Datei));
        }

        class CPageWetter : global::FenveLio.Wetter.PageWetter
        {
            /// <summary>
            /// Makes the weather page's blocking load and its item list reachable from a test.
            /// </summary>
            public void Laden() => LadeDaten_CanBlock();
            public List<global::FenveLio.Wetter.WetterItem> Items => m_WetterItems;
        }

        /// <summary>A new appointment is sent and comes back with the next download, together with a change made at the server since the last download.</summary>
        [Fact]
        public async Task Termin_NewAppointmentComesBackFromTheServer()
        {
            // Clears both the pending-upload file and the appointment file, so the first sync's
            // download is the starting point.
            new CTerminUpdateAtServerDoc().GetFile().DeleteIfExists();
            new CTerminDoc(null).GetFile().DeleteIfExists();
            Sync("max", "geheim", CAktualisierungDirect_Termin.AddTo);
            string AmServer = Path.Combine(m_Data, "docs/XamTermine.xml");
            // An appointment is changed directly in the server's data between the two syncs, so
            // the second download must bring back a change made on the server.
            File.WriteAllText(AmServer, File.ReadAllText(AmServer).Replace("Aufmaß Dach Müller", "Aufmaß Dach Maier"));
            var t = new XmlElementTermin();
            t.m_XmlZeitstempel.Value = CZeitstempelHelper.GetFromDateTime(new T_Datum(18, 12, 2026), new T_Zeit(9, 0, 0));
            t.m_XmlEnde.Value = new T_Zeit(10, 0, 0);
            t.m_XmlAnlass.Value = "Abnahme Rathaus";
            // The appointment is added locally, and the next sync sends it.
            await new CTerminDoc(null).OnNewItemMain(null, t, false);
            Sync("max", "geheim", CAktualisierungDirect_Termin.AddTo);
            Assert.Contains("Abnahme Rathaus", File.ReadAllText(Path.Combine(m_Data, "docs/XamTermine.xml")));
            var Doc = new CTerminDoc(null);
            // Loads December 2026 into the document, so the asserts see both the sent appointment
            // and the one changed on the server.
            await Doc.EnsureCache(new global::PelbeRen.Termine.Base.CMonatJahr(2026, 12), 1);
            Assert.Contains("Abnahme Rathaus", Doc.m_XmlData.GetList().Select(x => x.m_XmlAnlass.Value));
            Assert.Contains("Aufmaß Dach Maier", Doc.m_XmlData.GetList().Select(x => x.m_XmlAnlass.Value));
        }
    }
}
