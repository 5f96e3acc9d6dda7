using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using global::LibAuftrag.Datenaktualisierung;
using global::LibAuftrag.MobilFormular;
using global::LibAuftrag.XMLElement;
using global::ObbeNex.AcrIOReplacement;
using global::ObbeNex.Base;
using global::WebServerBase.Assistenten;
using global::WebServerBase.Datenaktualisierung;
using global::WebServerBase.Zugangsdaten;
using Microsoft.AspNetCore.Builder;
using EnterpriseApplications.Tests.WebServer;
using Xunit;

namespace EnterpriseApplications.Tests.LibAuftrag
{
    /// <summary>
    /// The order app's (002) update steps, multi-user login and forms; server jobs run against
    /// the stand-in server (stubs/WebServer) on a free loopback port with a copy of its seed data.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class AuftragSyncTests : IAsyncLifetime
    {
        readonly StandInServer m_Server = new StandInServer();
        string m_Data => m_Server.m_Data;

        public async Task InitializeAsync()
        {
            // The callback changes the copied seed data before the server starts serving it.
            await m_Server.Start(Daten =>
            {
                foreach (string f in Directory.GetFiles(Daten, "*", SearchOption.AllDirectories))
                    File.SetLastWriteTimeUtc(f, DateTime.UtcNow.AddMinutes(-5));
                // This server sends jobs and pictures in bulk.
                File.WriteAllText(Path.Combine(Daten, "server.xml"), "<Server><SSD><BJ>1</BJ><BP>1</BP><BT>1</BT><V>1</V></SSD></Server>");
            });
            // Every request goes to the local server as "max"; Url2 is empty.
            CZugangsdaten.Current.m_Url1 = m_Server.m_Url;
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = "max";
            CZugangsdaten.Current.m_Password = "geheim";
            CMultiUserOptions.m_bEnabled = false;
        }

        public async Task DisposeAsync()
        {
            // Resetting multi-user mode and the logged-in name keeps the multi-user tests'
            // settings from reaching later tests.
            CMultiUserOptions.m_bEnabled = false;
            CMultiUserOptions.m_UserNameLoggedIn = "";
            await m_Server.Stop();
        }

        class CSchritt : CAssistentSchritt_Datenaktualisierung
        {
            public readonly List<CDatenaktualisierungBase> m_Eigene = new List<CDatenaktualisierungBase>();
            /// <summary>
            /// No parent wizard; the step exists only to run the updates in m_Eigene.
            /// </summary>
            public CSchritt() : base(null, "Test") { }
            public override bool MitZugangsrecht() => false;
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array) => Array.AddRange(m_Eigene);
        }

        /// <summary>
        /// Waits at most 30 seconds, then asserts that nothing is still running or waiting, so a
        /// hung download fails here rather than in a later check.
        /// </summary>
        static void Starte(CSchritt Schritt)
        {
            Schritt.StarteTasks();
            var Uhr = Stopwatch.StartNew();
            while (Schritt.m_Aktualisierungen.ToArray().Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 30000)
                Thread.Sleep(20);
            Assert.DoesNotContain(Schritt.m_Aktualisierungen, a => a.IstRunningOderWartestellung());
        }

        static void Leere(string Ordner)
        {
            // Empties a local folder so that later file checks can only pass through a download.
            foreach (MFFSFile f in MFFSFileSystem.Current.AppData.CreateSubdirectory(Ordner).Files)
                f.DeleteIfExists();
        }

        [Fact]
        public void Aktualisierungsliste_SchritteInIhrerReihenfolge_AbwesenheitenNurOhneMehrbenutzer()
        {
            var Schritt = new CSchritt();
            var Liste = new List<CDatenaktualisierungBase>();
            // AddTo appends the whole update list of the job-based order app; the names below fix
            // both its members and their order.
            CAktualisierungDirect_JobBasedPrg_MFAuftrag.AddTo(Schritt, Liste);
            Assert.Equal(new[]
            {
                "CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag", "CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag",
                "CDatenaktualisierung_Dateiliste_Jobs_Bautagebuch", "CDatenaktualisierung_DateiContent_SendeJobZumPC_Bautagebuch",
                "CDatenaktualisierungAuftrag_Nutzer", "CDatenaktualisierungAuftrag_Baustellen", "CDatenaktualisierungAuftrag_StammdatenZeit",
                "CDatenaktualisierungAuftrag_Feiertag", "CDatenaktualisierungAuftrag_Dateiliste_BstPlaner", "CDatenaktualisierungAuftrag_DateiContent_BstPlaner",
                "CDatenaktualisierungAuftrag_InspectAuftraege", "CDatenaktualisierungAuftrag_Dateiliste_Material", "CDatenaktualisierungAuftrag_DateiContent_Material",
                "CDatenaktualisierungAuftrag_DateiContent_Picture", "CDatenaktualisierungAuftrag_DateiContent_FormularFile_FormXml",
                "CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDF",
                "CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten", "CDatenaktualisierungAuftrag_DateiContent_Abwesenheiten",
                "CDatenaktualisierungAuftrag_Maschinen",
            }, Liste.Select(a => a.GetType().Name));

            CMultiUserOptions.m_bEnabled = true;
            var OhneAbwesenheiten = new List<CDatenaktualisierungBase>();
            // With multi-user mode on, the same call leaves out both absence steps; DisposeAsync
            // switches the mode off again.
            CAktualisierungDirect_JobBasedPrg_MFAuftrag.AddTo(Schritt, OhneAbwesenheiten);
            Assert.DoesNotContain(OhneAbwesenheiten, a => a.GetType().Name.Contains("Abwesenheiten"));
        }

        [Fact]
        public void Bulk_AuftraegeUndBilder_InspektionWartetAufDieTeilDownloads()
        {
            Leere("ProjektePC");
            Leere(CDownloadTaskWebServer_PictContent.m_SubDir);
            var Schritt = new CSchritt();
            // The list is read from the PC side, and each later update takes the one before it.
            var Liste = new CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag(Schritt) { m_bSrcDateilistePC = true };
            var JobVomPC = new CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag(Schritt, Liste);
            var Inspect = new CDatenaktualisierungAuftrag_InspectAuftraege(Schritt, JobVomPC);
            var Bilder = new CDatenaktualisierungAuftrag_DateiContent_Picture(Inspect, Schritt);
            Schritt.m_Eigene.AddRange(new CDatenaktualisierungBase[] { Liste, JobVomPC, Inspect, Bilder });
            Starte(Schritt);

            foreach (var a in Schritt.m_Aktualisierungen)
                Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus());
            // The "Teil 1" descriptions show that the orders and the pictures came through the
            // bulk path that server.xml switches on.
            Assert.Contains(Schritt.m_Aktualisierungen, a => a.GetBezeichnung() == "Aufträge vom PC Teil 1");
            Assert.Contains(Schritt.m_Aktualisierungen, a => a.GetBezeichnung() == "Bilder/PDF Teil 1");
            Assert.True(MFFSFileSystem.Current.AppData.CreateSubdirectory("ProjektePC").FileExists("4711.xmfa"));
            // The picture is only known once the inspection has read the order the bulk part wrote.
            Assert.True(MFFSFileSystem.Current.AppData.CreateSubdirectory(CDownloadTaskWebServer_PictContent.m_SubDir).FileExists("4711_Dach_Nord.png"));
        }

        [Fact]
        public void Personalaenderung_WirdAmAuftragAngewandt_OhneDatenFehler()
        {
            string Upd = Path.Combine(MFFSFileSystem.Current.Temp.FullName, "UpdateAuftragData.xml");
            // The change names order 4711 and Huber Max as its only worker.
            File.WriteAllText(Upd, "<data><HA>1</HA><D>4711</D><G>{6A1E0F3B-4711-4C2D-9E10-000000004711}</G><HM>1</HM><M>Huber Max (M)</M><HB>0</HB><HV>0</HV></data>");
            var Schritt = new CSchritt();
            var Update = new CDatenaktualisierung_UpdateAuftrag(Schritt);
            Schritt.m_Eigene.Add(Update);
            Starte(Schritt);
            Assert.True(Update.IstErfolgreich(), Update.GetStatus());
            // After a successful send, the temp file is gone.
            Assert.False(File.Exists(Upd));
            string Auftrag = File.ReadAllText(Path.Combine(m_Data, "files", "JobsAuftrag", "4711.xmfa"));
            // The server's copy of 4711 now holds exactly one MAIT element.
            Assert.Single(System.Xml.Linq.XElement.Parse(Auftrag).Element("PERS").Elements("MAIT"));

            // Without the temp document there is nothing to send.
            var Schritt2 = new CSchritt();
            var Update2 = new CDatenaktualisierung_UpdateAuftrag(Schritt2);
            Schritt2.m_Eigene.Add(Update2);
            Starte(Schritt2);
            Assert.Contains("keine Daten", Update2.GetStatus());
        }

        [Fact]
        public void Mehrbenutzer_LogoutRegeln_UndAnmeldungPerNFCTagAmServer()
        {
            CMultiUserOptions.m_bEnabled = true;
            CMultiUserOptions.m_UserNameLoggedIn = "";
            // In multi-user mode with nobody logged in, a password is always asked for.
            Assert.True(CMultiUserOptions.NeedEnterNewPassword());
            CMultiUserOptions.m_UserNameLoggedIn = "max";
            CMultiUserOptions.m_RealUserNameLoggedIn = "Huber Max (M)";
            // The login is 30 minutes old. With no daily logout and 0 minutes, no new password is
            // needed.
            CMultiUserOptions.m_LoginTicks = DateTime.Now.AddMinutes(-30).Ticks;
            CMultiUserOptions.m_bLogoutTaeglich = false;
            CMultiUserOptions.m_LogoutNachMinuten = 0;
            Assert.False(CMultiUserOptions.NeedEnterNewPassword());
            CMultiUserOptions.m_LogoutNachMinuten = 20;
            // A 20-minute limit is shorter than the 30 minutes since login, so a new password is
            // needed.
            Assert.True(CMultiUserOptions.NeedEnterNewPassword());
            CMultiUserOptions.m_LogoutNachMinuten = 0;
            CMultiUserOptions.m_bLogoutTaeglich = true;
            CMultiUserOptions.m_LoginTicks = DateTime.Now.AddDays(-1).Ticks;
            // With daily logout on and the login a day old, a new password is needed again.
            Assert.True(CMultiUserOptions.NeedEnterNewPassword());

            // The logged-in user's login goes with every request: the tag's serial is accepted, another is not.
            foreach ((string Serial, bool bOk) in new[] { ("04A1B2C3D4", true), ("FFFFFFFF", false) })
            {
                // The name "ViaNFC" with the tag serial as password is the login the list download
                // sends; only the outcome of that download is checked.
                CMultiUserOptions.m_UserNameLoggedIn = "ViaNFC";
                CMultiUserOptions.m_UserPwdLoggedIn = Serial;
                var Schritt = new CSchritt();
                var Recht = new CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag(Schritt) { m_bSrcDateilistePC = true };
                Schritt.m_Eigene.Add(Recht);
                Starte(Schritt);
                Assert.Equal(bOk, Recht.IstErfolgreich());
            }
        }

        [Fact]
        public void NFCTag_VomLeserGelesen_WirdAmServerDemLoginZugeordnet()
        {
            var Page = new global::LibAuftrag.NFC.PageRegisterNFCTag();
            Page.m_Login.m_Value = "anna";
            Page.m_Password.m_Value = "buero";
            var Leser = new global::LibAuftrag.NFC.CBehandleNFCTagHelper_RegisterNFCTag(Page);
            Leser.AddViews(new Xamarin.Forms.StackLayout(), true);
            // The tag is taken while the reader is attached, and refused once Done has run.
            Assert.True(global::Plugin.NFC.CrossNFC.SimulateTag("0A0B0C0D"));
            Leser.Done();
            Assert.False(global::Plugin.NFC.CrossNFC.SimulateTag("0A0B0C0D"));
            Assert.Equal("0A0B0C0D", Page.m_LabelSerialNumber.Text);

            var Schritt = new global::LibAuftrag.NFC.CAssistentSchritt_Datenaktualisierung_RegisterNFC(new global::LibAuftrag.NFC.CAssistentMainPage_Aktualisierung_RegisterNFC(Page));
            Schritt.StarteTasks();
            var Uhr = Stopwatch.StartNew();
            // Waits at most 15 seconds for the registration to finish; the next line then requires
            // every update to have succeeded.
            while (Schritt.m_Aktualisierungen.Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 15000)
                Thread.Sleep(20);
            Assert.All(Schritt.m_Aktualisierungen, a => Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus()));
            // The server's users.xml must now hold the serial under anna's NFC element.
            var Anna = System.Xml.Linq.XElement.Load(Path.Combine(m_Data, "users.xml")).Elements("User").Single(u => (string)u.Element("Login") == "anna");
            Assert.Equal("0A0B0C0D", (string)Anna.Element("NFC"));
        }

        [Fact]
        public void ArbeitsDokusVomBuero_DesAuftrags_WerdenGeladen()
        {
            string AmServer = Path.Combine(m_Data, "files", "JobsBautagebuch", "max");
            Directory.CreateDirectory(AmServer);
            // Two work documents are placed on the server under the login's folder, one for 4711
            // and one for 4712.
            File.WriteAllText(Path.Combine(AmServer, "4711_202612101200000000.xmfbtb"), "<MFBautagebuch/>");
            File.WriteAllText(Path.Combine(AmServer, "4712_202612101200000000.xmfbtb"), "<MFBautagebuch/>");
            // The order document is named 4711.xmfa, so only the 4711 work document should be
            // fetched.
            var Auftrag = new global::LibAuftrag.DocView.CMFAuftragDoc { m_Filename = "4711.xmfa" };
            var Page = new global::LibAuftrag.Pages.PageZeigeArbeitsDokus(new List<global::LibAuftrag.Pages.CBautagebuchListViewItemFile>(), Auftrag);
            var Schritt = new CSchritt();
            var Liste = new global::LibAuftrag.Pages.CDatenaktualisierung_Dateiliste_ArbeitsDokusZuMFAuftrag(Page, Schritt);
            var Inhalt = new global::LibAuftrag.Pages.CDatenaktualisierung_DateiContent_ArbeitsDokuZuMFAuftrag(Page, Schritt, Liste);
            Schritt.m_Eigene.AddRange(new CDatenaktualisierungBase[] { Liste, Inhalt });
            Starte(Schritt);
            Assert.True(Inhalt.IstErfolgreich(), Inhalt.GetStatus());
            MFFSDirectory Dir = MFFSFileSystem.Current.AppData.CreateSubdirectory(Page.GetBasePathAsString());
            // Only diary files are compared, and the 4712 document must not be among them.
            Assert.Equal(new[] { "4711_202612101200000000.xmfbtb" }, Dir.Files.Select(f => f.Name).Where(n => n.EndsWith(".xmfbtb")));
        }

        [Fact]
        public void Formular_AusgefuelltGespeichert_WirdSoWiederGeladen()
        {
            var Formular = new XmlElementFormular();
            Formular.m_XmlFName.Value = "Abnahme";
            var Doc = new CPDFMobilFormularDoc(Formular);
            var Text = (CPDFMobilFormularItem_Textfield)CPDFMobilFormularItemBase.CreatePDFMobilFormularItemBase(T_PDFMobilFormularItem.TextField);
            Text.m_XmlText.Value = "Dach dicht";
            Doc.m_FormularItemArray.m_List.Add(Text);
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow(Doc.GetFile().Name)));

            // A new document over the same form object opens the file just saved.
            var Geladen = new CPDFMobilFormularDoc(Formular);
            Assert.True(CSuccessResult.Success(Geladen.OnOpenDocumentNow(Geladen.GetFile().Name)));
            var Item = Assert.Single(Geladen.m_FormularItemArray.m_List);
            // Exactly one item comes back, still a text field with its text.
            Assert.Equal("Dach dicht", Assert.IsType<CPDFMobilFormularItem_Textfield>(Item).m_XmlText.Value);
        }
    }
}
