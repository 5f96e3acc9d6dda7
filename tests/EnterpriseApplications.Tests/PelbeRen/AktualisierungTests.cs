/*
 * Runs the PelbeRen data update the way its assistant page does, against StandInServer, which is
 * started for each test with a web server URL and a converter port. Zugang writes the shared
 * CZugangsdaten.Current credentials that the update steps read. Aktualisiere starts a step's tasks
 * and polls until none is running or waiting, and the tests then check the files and rights the
 * update leaves behind. CZugangsrecht.Current is cleared after each test.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using EnterpriseApplications.Tests.WebServer;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Anrufmonitor.Pages;
using PelbeRen.Assistenten;
using PelbeRen.Datenaktualisierung;
using PelbeRen.Kunden.DocView;
using PelbeRen.MobilMini.Datenaktualisierung;
using PelbeRen.Termine.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    /// <summary>The PelbeRen app's update as "Jetzt Aktualisieren" runs it, against the stand-in server (web server and MobilKonverter port).</summary>
    [Collection("ObbeNexAppData")]
    public class AktualisierungTests : IAsyncLifetime
    {
        readonly StandInServer m_Server = new StandInServer();
        int m_KonverterPort;

        public async Task InitializeAsync()
        {
            // Binding to port 0 lets the system pick a free loopback port, and stopping the
            // listener again frees that port for the server's converter.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            m_KonverterPort = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            await m_Server.Start(null, "--konverter-port", m_KonverterPort.ToString());
        }

        public async Task DisposeAsync()
        {
            await m_Server.Stop();
            // Cleared so that rights fetched in one test do not carry over into the next.
            CZugangsrecht.Current.Clear();
        }

        static void Zugang(T_VerbindungsTyp Typ, string Url, string Login, string Pwd)
        {
            CZugangsdaten.Current.m_VerbindungsTyp = Typ;
            CZugangsdaten.Current.m_Url1 = Url;
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = Login;
            CZugangsdaten.Current.m_Password = Pwd;
        }

        /// <summary>Starts the page's steps as its first showing does and waits until all have ended.</summary>
        static CAssistentSchritt_DatenaktualisierungBase Aktualisiere(CAssistentSchritt_DatenaktualisierungBase Schritt)
        {
            Schritt.StarteTasks();
            var Uhr = Stopwatch.StartNew();
            // Polls a ToArray snapshot of the step's updates every 20 ms for at most 60 seconds.
            // On timeout it returns anyway, and the test's own assertions report what did not
            // finish.
            while (Schritt.m_Aktualisierungen.ToArray().Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 60000)
                Thread.Sleep(20);
            return Schritt;
        }

        /// <summary>After a full update and "Fertig" the data state is in XINI, where a restart reads it.</summary>
        [Fact]
        public async Task FullUpdateSavesTheDataStateWhenThePageCloses()
        {
            string Datei = Path.Combine(MFFSFileSystem.Current.AppData.FullName, "XINI", "Datenstand.xml");
            // Deleted first so that only a file written by this run can pass the check.
            File.Delete(Datei);
            Zugang(T_VerbindungsTyp.WebServer, m_Server.m_Url, "max", "geheim");
            var Seite = new CAssistentMainPage_Aktualisierung_MFBase(p => new CAssistentSchritt_Datenaktualisierung_MFMobil(p), false);
            Aktualisiere((CAssistentSchritt_DatenaktualisierungBase)Seite.m_Schritte[0]);
            // The data state is expected to be written when the page closes, which is why the file
            // is only read after this call.
            await Seite.OnPageSchliessen();

            string Termine = null;
            var Uhr = Stopwatch.StartNew();
            // The file may not exist yet or may be half written, so load errors are swallowed. The
            // read is retried every 20 ms for up to five seconds until the item keyed TE has a
            // non-empty S value.
            while (string.IsNullOrEmpty(Termine) && Uhr.ElapsedMilliseconds < 5000)
            {
                await Task.Delay(20);
                try { Termine = (string)XElement.Load(Datei).Elements("IT").Single(i => (string)i.Element("K") == "TE").Element("S"); }
                catch (IOException) { }
                catch (System.Xml.XmlException) { }
            }
            Assert.False(string.IsNullOrEmpty(Termine));
        }

        /// <summary>The converter sync fetches the rights set at the converter, so the modules' steps run.</summary>
        [Fact]
        public void ConverterSyncTakesOverTheConvertersRights()
        {
            Zugang(T_VerbindungsTyp.MobilKonverter, "http://127.0.0.1:" + m_KonverterPort, "", "");
            // Rights start empty, so any main access asserted below must have come from the
            // converter sync.
            CZugangsrecht.Current.Clear();
            var Schritt = Aktualisiere(new CAssistentSchritt_Datenaktualisierung_MobilMini(null));
            // No update may have failed with the status text for a missing access right.
            Assert.DoesNotContain(Schritt.m_Aktualisierungen, a => !a.IstErfolgreich() && a.GetStatus() == "kein Zugangsrecht");
            Assert.True(CZugangsrecht.Current.m_HabeDatenVonWebServer);
            Assert.True(CZugangsrecht.Current.ZugangsInformation_Termine.m_MainZugang);
            Assert.True(CZugangsrecht.Current.ZugangsInformation_StammdatenKunden.m_MainZugang);
        }

        /// <summary>The caller of an office call is found by "tel:" and its number; a call note starts with the call's text.</summary>
        [Fact]
        public async Task CallerIsFoundByItsNumber_CallNoteCarriesTheCallText()
        {
            Zugang(T_VerbindungsTyp.WebServer, m_Server.m_Url, "max", "geheim");
            // Customer files and the call list are deleted so that this update alone fills both.
            foreach (var f in new CKundenDoc().GetDateien())
                f.DeleteIfExists();
            new CAnruflisteDoc().GetFile().DeleteIfExists();
            Aktualisiere(new CAssistentSchritt_Datenaktualisierung_MFMobil(null));
            var Kunden = new CKundenDoc();
            Assert.True(CSuccessResult.Success(await Kunden.OpenDefaultFileNow()));
            var Anrufe = new CAnruflisteDoc();
            Assert.True(CSuccessResult.Success(Anrufe.OnOpenDocumentNow()));
            var Anruf = Anrufe.m_Anrufe.GetList().Single(a => a.m_XmlTeilnehmer.Value == "Müller Hans");
            // Matching tel: plus the call's number finds exactly the caller's customer entry, and
            // the second query shows that a number written with a space also matches.
            Assert.Equal(new[] { "Müller Hans" }, Kunden.GetEintraege().Where(e => e.Match("tel:" + Anruf.m_XmlRufnummer.Value)).Select(e => e.m_Text));
            Assert.Equal(new[] { "Stadt Freising" }, Kunden.GetEintraege().Where(e => e.Match("tel:0123 4561")).Select(e => e.m_Text));

            var Seite = new PageAnruflisteContent(null, Anruf);
            var Navigation = new NavigationPage(Seite);
            // OnNeuerTermin does not wait for the new-appointment page to be shown, so the test
            // polls CurrentPage for up to five seconds.
            Seite.GetErinnerungErstellenDaten().OnNeuerTermin();
            var Uhr = Stopwatch.StartNew();
            while (!(Navigation.CurrentPage is CTerminView_CreateNewTermin) && Uhr.ElapsedMilliseconds < 5000)
                await Task.Delay(20);
            var Neu = Assert.IsType<CTerminView_CreateNewTermin>(Navigation.CurrentPage);
            // The new appointment's m_Anlass must equal the call note text built from the call's
            // time, subscriber and number.
            Assert.Equal(PageAnruflisteContent.GetErinnerungErstellenText(Anruf.m_XmlTimestamp, Anruf.m_XmlTeilnehmer, Anruf.m_XmlRufnummer), Neu.m_Anlass);
        }
    }
}
