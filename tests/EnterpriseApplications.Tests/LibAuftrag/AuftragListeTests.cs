using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using global::LibAuftrag.Datenaktualisierung;
using global::LibAuftrag.DocView;
using global::LibAuftrag.MobilFormular;
using global::LibAuftrag.Pages;
using global::LibAuftrag.XMLElement;
using global::ObbeNex.AcrIOReplacement;
using global::ObbeNex.Base;
using global::ObbeNex.Pages;
using global::PelbeRen.BstPlaner.XMLElement;
using global::PelbeRen.Nutzer.XMLElement;
using global::PelbeRen.Termine.Base;
using global::WebServerBase.Assistenten;
using global::WebServerBase.Datenaktualisierung;
using global::WebServerBase.Zugangsdaten;
using global::WebServerBase.Zugriffsrechte;
using Microsoft.AspNetCore.Builder;
using EnterpriseApplications.Tests.WebServer;
using Xamarin.Forms;
using Xunit;
using LBase = global::LibAuftrag.Base;

namespace EnterpriseApplications.Tests.LibAuftrag
{
    /// <summary>The order app's (002) list by day, the download of a missing order and of a PDF (stand-in server), a signed form.</summary>
    [Collection("ObbeNexAppData")]
    public class AuftragListeTests : IAsyncLifetime
    {
        /// <summary>
        /// xunit creates a new class instance for every test, so each test gets its own server.
        /// </summary>
        readonly StandInServer m_Server = new StandInServer();
        /// <summary>
        /// Files written under this folder are what the server hands out; the missing-order test
        /// places 4712.xmfa and Plan.pdf here.
        /// </summary>
        string m_Data => m_Server.m_Data;
        /// <summary>
        /// Holds the connection type from before InitializeAsync so that DisposeAsync can put it
        /// back.
        /// </summary>
        T_VerbindungsTyp m_Vorher;

        public async Task InitializeAsync()
        {
            await m_Server.Start();
            CZugangsdaten Z = CZugangsdaten.Current;
            m_Vorher = Z.m_VerbindungsTyp;
            (Z.m_VerbindungsTyp, Z.m_Url1, Z.m_Url2, Z.m_Login, Z.m_Password) = (T_VerbindungsTyp.WebServer, m_Server.m_Url, "", "max", "geheim");
            CMultiUserOptions.m_bEnabled = false;
            // Both rights objects get the same rights and the same user, so the list and the
            // downloads see "Huber Max (M)" as logged in.
            foreach (var Recht in new CZugangsrechtCommonBase[] { CZugangsrecht.Current, LBase.CZugangsrechtAuftrag.Current })
                new XmlElementZugangsrecht(Recht).ReadFrom(1, XElement.Parse("<ZR><HD>1</HD><BearbeiterInfos><Nutzer>Huber Max (M)</Nutzer><HabeNutzer>1</HabeNutzer></BearbeiterInfos></ZR>"));
            // Removes order files left by earlier tests, so the lists below contain only what each
            // test writes.
            foreach (MFFSFile f in MFFSFileSystem.Current.AppData.CreateSubdirectory("ProjektePC").Files)
                f.DeleteIfExists();
        }

        public async Task DisposeAsync()
        {
            CZugangsrecht.Current.Clear();
            LBase.CZugangsrechtAuftrag.Current.Clear();
            CZugangsdaten.Current.m_VerbindungsTyp = m_Vorher;
            await m_Server.Stop();
        }

        class TestMainPage : MainPageMFAutftrag
        {
            /// <summary>
            /// Exposes the protected Reload so a test can load the list and wait for it.
            /// </summary>
            public Task Lade() => Reload();
            /// <summary>
            /// False until the list view exists and has rows bound; the null-conditional operator
            /// covers a page that has not built it yet.
            /// </summary>
            public bool ZeigtListe() => m_ListViewCtrl?.ItemsSource != null;
            public bool Zeigt(string Name) => ZeigtListe() && Liste().Contains(Name);
            // The rows shown but holiday and absence lines: "#day" for a heading, else the name.
            public List<string> Liste() => m_ListViewCtrl.ItemsSource.Cast<CListViewItemFile>().Where(i => !(i is CAuftragListViewItemFile_SimpleText))
                .Select(i => i is CAuftragListViewItemFile_Tagesueberschrift t ? "#" + t.m_Datum.Tag : i.GetName()).ToList();
        }

        /// <summary>
        /// Checks every 50 ms, at most 200 times (about ten seconds), and returns one last check so
        /// that a condition met at the end still counts.
        /// </summary>
        static async Task<bool> Warte(Func<bool> Bedingung)
        {
            for (int i = 0; i < 200 && !Bedingung(); i++)
                await Task.Delay(50);
            return Bedingung();
        }

        [Fact]
        public async Task Hauptseite_WiederGezeigt_LaedtIhreDatenNeu()
        {
            SpeichereNutzer();
            LBase.CMainViewDarstellungDaten.m_bKalendarMode = false;
            var Page = new TestMainPage();
            IPageController Seite = Page;
            // Appearing starts the load; the list is filled asynchronously, hence the wait.
            Seite.SendAppearing();
            Assert.True(await Warte(Page.ZeigtListe));
            Assert.DoesNotContain("LA6", Page.Liste());

            // An order arrives while a page (e.g. the sync wizard) covers the main page; closing it shows the main page again.
            Auftrag("LA6.xmfa", 0, 1, 1, 0, "10:00:00", "VORA", 1);
            Seite.SendDisappearing();
            // Only this second appearing, after the page has disappeared, can pick up LA6; the
            // assertion shows that appearing again loads the data anew.
            Seite.SendAppearing();
            Assert.True(await Warte(() => Page.Zeigt("LA6")));
        }

        /// <summary>
        /// Dates relative to today keep the tests independent of the day they run. Tag(1) is
        /// tomorrow.
        /// </summary>
        static T_Datum Tag(int n) => new T_Datum(DateTime.Today.AddDays(n));

        /// <summary>An order file in ProjektePC: date type DIT from day Von to Bis, status AST, worker M in role Rolle.</summary>
        static void Auftrag(string Name, int DIT, int Von, int Bis, int AST, string ZV, string Rolle, int M)
        {
            // The path comes from the order document's own folder for non-mobile paths, the
            // ProjektePC folder that InitializeAsync empties.
            string Pfad = new CMFAuftragDoc { m_bIsMobilePath = false }.GetDocumentFolder().GetFile(Name).FullName;
            // A new Guid per call gives every order its own G, even when the same name is written
            // twice.
            File.WriteAllText(Pfad, "<MFAuftrag Version=\"1\"><BID>12</BID><G>{" + Guid.NewGuid() + "}</G><PERS><" + Rolle + "><M>" + M + "</M><A>-1</A></" + Rolle
                + "></PERS><DATE><DIT>" + DIT + "</DIT><ZIT>3</ZIT><DV>" + Tag(Von) + "</DV><DB>" + Tag(Bis) + "</DB><ZV>" + ZV + "</ZV><ZB>17:00:00</ZB><AST>" + AST + "</AST><ASG/></DATE></MFAuftrag>");
        }

        /// <summary>
        /// A planner entry on day n at 6:00, naming the order file Datei and one resource of type 1
        /// with the given name.
        /// </summary>
        static XmlElementBstPlaner Planer(int n, string Datei, string Person)
        {
            var p = new XmlElementBstPlaner();
            p.m_XmlDatum.Value = Tag(n);
            p.m_XmlZeitVon.Value = new T_Zeit(6, 0, 0);
            p.m_MobilerAuftrag.m_XmlSrcName.Value = Datei;
            p.m_XmlPlanerResourceListe.GetList().Add(new XmlElementBstPlanerResource { m_XmlTyp = { Value = 1 }, m_XmlName = { Value = Person } });
            return p;
        }

        /// <summary>The users the orders name by ID: 1 is the user logged in.</summary>
        static void SpeichereNutzer()
        {
            var Nutzer = new global::PelbeRen.ZeitmgmtBase.DocView.CNutzerDoc();
            foreach (var (Name, ID) in new[] { ("Huber Max (M)", 1), ("Becker Tom (M)", 2) })
                Nutzer.m_Daten.GetList().Add(new XMLElementNutzer { m_XmlName = { Value = Name }, m_XmlID = { Value = ID } });
            Assert.True(CSuccessResult.Success(Nutzer.OnSaveDocumentNow(Nutzer.m_Filename)));
        }

        [Fact]
        public void Auftragsliste_NachTagen_AusDateienUndPlanerDesNutzers_KalenderZeigtAuchErledigte()
        {
            SpeichereNutzer();
            Auftrag("LA1.xmfa", 0, 1, 1, 0, "10:00:00", "VORA", 1);
            Auftrag("LA2.xmfa", 1, 1, 3, 0, "07:00:00", "MAIT", 1);
            Auftrag("LA3.xmfa", 0, 2, 2, 0, "08:00:00", "MAIT", 2);   // not mine, but planned for me
            Auftrag("LA4.xmfa", 0, 2, 2, 2, "09:00:00", "VORA", 1);   // done: only the calendar shows it
            Auftrag("LA5.xmfa", 0, 2, 2, 0, "08:00:00", "MAIT", 2);   // not mine
            // Each planner document covers one month, so the entries are grouped by year and
            // month. Days 2 and 3 can fall in different months near a month's end.
            var Monate = new[] { Planer(2, "LA3.xmfa", "Huber Max"), Planer(3, "LA9.xmfa", "Huber Max"), Planer(3, "LA8.xmfa", "Becker Tom") }
                .GroupBy(p => (p.m_XmlDatum.Value.Jahr, p.m_XmlDatum.Value.Monat));
            foreach (var Monat in Monate)
            {
                var Doc = new global::LibAuftrag.BstPlaner.CBstPlanerMonatDoc_MFAuftrag(new CMonatJahr(Monat.Key.Jahr, Monat.Key.Monat));
                Doc.m_XmlData.GetList().AddRange(Monat);
                Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow()));
            }

            LBase.CMainViewDarstellungDaten.m_bKalendarMode = false;
            var Page = new TestMainPage();
            Page.Lade().Wait();
            // Day 1 holds LA2, which runs from day 1 to day 3, and LA1. Day 2 adds LA3, another
            // worker's order planned for Huber Max. LA4, which is done, and LA5, which is not his,
            // stay out. Day 3 shows the planned LA9, which has no file, marked "(alter Auftrag)".
            // LA8 is planned for Becker Tom and stays out.
            Assert.Equal(new[] { "#" + Tag(1).Tag, "LA2", "LA1", "#" + Tag(2).Tag, "LA3", "LA2", "#" + Tag(3).Tag, "LA9 (alter Auftrag)", "LA2" }, Page.Liste());

            // The calendar lists the selected day whatever the order's status; the planned order
            // was taken over into the user's orders, so it now also shows from its file.
            LBase.CMainViewDarstellungDaten.m_bKalendarMode = true;
            Page.GoTo(Tag(2));
            // LA5 stays out even in calendar mode, because it belongs to neither the user's orders
            // nor his plan.
            Assert.Equal(new[] { "#" + Tag(2).Tag, "LA3", "LA2", "LA3", "LA4" }, Page.Liste());
        }

        /// <summary>
        /// An update step that runs only the updates the test adds to m_Eigene, with the
        /// access-right check turned off.
        /// </summary>
        class CSchritt : CAssistentSchritt_Datenaktualisierung
        {
            public readonly List<CDatenaktualisierungBase> m_Eigene = new List<CDatenaktualisierungBase>();
            public CSchritt(CAssistentMainPage_Aktualisierung Parent) : base(Parent, "Test") { }
            public override bool MitZugangsrecht() => false;
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array) => Array.AddRange(m_Eigene);
        }

        /// <summary>
        /// Polls every 20 ms for up to 30 seconds. Each check copies the list with ToArray before
        /// looking at it. Unlike the sync tests' version, it does not assert that everything
        /// finished; callers check the results.
        /// </summary>
        static List<CDatenaktualisierungBase> Starte(CAssistentSchritt_Datenaktualisierung Schritt)
        {
            Schritt.StarteTasks();
            var Uhr = Stopwatch.StartNew();
            while (Schritt.m_Aktualisierungen.ToArray().Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 30000)
                Thread.Sleep(20);
            return Schritt.m_Aktualisierungen.ToArray().ToList();
        }

        [Fact]
        public void FehlenderAuftragAusDemPlaner_UndEinPDF_WerdenEinzelnGeladen()
        {
            // 4712 is not the user's, so the server does not list it; tapping its planner entry asks for it by name.
            File.WriteAllText(Path.Combine(m_Data, "files", "JobsAuftrag", "4712.xmfa"), "<MFAuftrag Version=\"1\"><BID>12</BID><BV>Garage</BV><PERS><MAIT><M>2</M><A>-1</A></MAIT></PERS></MFAuftrag>");
            var Eintrag = new CAuftragListViewItemFile_NochNichtHeruntergeladen(Planer(3, "4712.xmfa", "Huber Max"));
            var Assistent = new CAssistentMainPage_Aktualisierung_MFAuftrag(null, false);
            // Adding the entry's file name to EnsureDownloadAuftraege is the only route for 4712;
            // the checks below show that it arrives although the list lacks it.
            Assistent.EnsureDownloadAuftraege.Add(Eintrag.GetDateinameAuftrag());
            var Schritt = new CSchritt(Assistent);
            var Liste = new CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag(Schritt) { m_bSrcDateilistePC = true };
            // The content step is given the list step, whose result it works from.
            Schritt.m_Eigene.AddRange(new CDatenaktualisierungBase[] { Liste, new CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag(Schritt, Liste) });
            Assert.All(Starte(Schritt), a => Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus()));
            Assert.DoesNotContain(Liste.m_Dateiliste, i => i.m_XmlFName.Value == "4712");
            Assert.True(MFFSFileSystem.Current.AppData.CreateSubdirectory("ProjektePC").FileExists("4712.xmfa"));

            // One PDF of an order by its link; a link the server lacks fails.
            File.WriteAllText(Path.Combine(m_Data, "files", "Pictures", "4711", "Plan.pdf"), "%PDF-1.4 Plan");
            MFFSDirectory Bilder = MFFSFileSystem.Current.AppData.CreateSubdirectory(CDownloadTaskWebServer_PictContent.m_SubDir);
            // Removes any earlier local copy, so the file read at the end proves a fresh download.
            Bilder.GetFile("4711_Plan.pdf").DeleteIfExists();
            foreach ((string Link, bool bOk) in new[] { ("4711/Plan.pdf", true), ("4711/Fehlt.pdf", false) })
            {
                var Seite = new CAssistentMainPage_Aktualisierung_DownloadPDFFile(Link);
                // Each link gets its own wizard page, and only its first step is run. The existing
                // PDF must succeed, and the missing one must leave at least one update
                // unsuccessful.
                Assert.Equal(bOk, Starte((CAssistentSchritt_Datenaktualisierung)Seite.m_Schritte[0]).All(a => a.IstErfolgreich()));
            }
            // The link "4711/Plan.pdf" is stored locally as "4711_Plan.pdf".
            Assert.Equal("%PDF-1.4 Plan", File.ReadAllText(Bilder.GetFile("4711_Plan.pdf").FullName));
        }

        [Fact]
        public void Formular_ErstMitUnterschriftVollstaendig_StricheWerdenGespeichert()
        {
            var Doc = new CPDFMobilFormularDoc(new XmlElementFormular { m_XmlFName = { Value = "Abnahme_U" } });
            var U = (CPDFMobilFormularItem_Unterschrift)CPDFMobilFormularItemBase.CreatePDFMobilFormularItemBase(T_PDFMobilFormularItem.Unterschrift);
            Doc.m_FormularItemArray.m_List.Add(U);
            // A signature item with no strokes leaves the form incomplete.
            Assert.False(Doc.m_FormularItemArray.m_bAllesUnterschrieben);
            var Strich = new CDrawingObjectPath(true);
            // One stroke with a single point is enough to count as signed.
            Strich.AddPoint(new SkiaSharp.SKPoint(3, 4));
            U.m_Unterschrift.GetList().Add(Strich);
            Assert.True(Doc.m_FormularItemArray.m_bAllesUnterschrieben);
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow(Doc.GetFile().Name)));
            // A second document over the same form opens the saved file; it still being fully
            // signed shows that the strokes were written and read back.
            var Geladen = new CPDFMobilFormularDoc(Doc.m_Formular);
            Assert.True(CSuccessResult.Success(Geladen.OnOpenDocumentNow(Geladen.GetFile().Name)));
            Assert.True(Geladen.m_FormularItemArray.m_bAllesUnterschrieben);
        }
    }
}
