/*
 * Checks the rules for starting updates, using the real update step. Each CLokal update does no
 * server work and blocks in DoAktualisierung until its m_Frei is set. The tests cover an update
 * bound to another through m_ErstFortsetzenWennDieseBeendet, and updates that need the connection
 * test and wait for it. They also cover a connection test to a port where nothing listens, and
 * network settings that end updates unless the update ignores them. WarteBisBeendet polls every 20
 * ms for up to 10 s and then asserts that nothing is still running or waiting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using global::ObbeNex.Base;
using global::ObbeNex.Data;
using global::WebServerBase.Assistenten;
using global::WebServerBase.Datenaktualisierung;
using global::WebServerBase.Zugangsdaten;
using Xunit;

namespace EnterpriseApplications.Tests.WebServerBase
{
    /// <summary>The start rules of the update steps, run by the real update step on worker threads.</summary>
    [Collection("ObbeNexAppData")]
    public class DatenaktualisierungSchedulingTests
    {
        /// <summary>An update step without server: it reports success once m_Frei is set.</summary>
        class CLokal : CDatenaktualisierungBase
        {
            /// <summary>
            /// It starts set, so an update returns at once. Tests call Reset to hold an update in
            /// InArbeit, and Wait(5000) limits how long it blocks.
            /// </summary>
            public readonly ManualResetEventSlim m_Frei = new ManualResetEventSlim(true);
            /// <summary>
            /// Always by default, so updates are skipped only in the test that sets another network
            /// property.
            /// </summary>
            public CDatenaktualisierungNetworkProperty m_Network = CDatenaktualisierungNetworkProperty.Always;
            public bool m_bBrauchtVerbindung;
            public CLokal(CAssistentSchritt_DatenaktualisierungBase p) : base(p) { }
            public override string GetBezeichnung() => "lokal";
            protected override CDatenaktualisierungNetworkProperty GetNetwork() => m_Network;
            /// <summary>
            /// Returning true makes the update wait for the step's connection test.
            /// </summary>
            protected override bool NeedForStart_Verbindungstest() => m_bBrauchtVerbindung;
            protected override CSuccessResult DoAktualisierung() { m_Frei.Wait(5000); return CSuccessResult.OK(); }
        }

        class CSchritt : CAssistentSchritt_Datenaktualisierung
        {
            public readonly List<CDatenaktualisierungBase> m_Eigene = new List<CDatenaktualisierungBase>();
            /// <summary>
            /// Set to false in the network test to run the step as a background step.
            /// </summary>
            public bool m_bVordergrund = true;
            public CSchritt() : base(null, "Test") { }
            public override bool MitZugangsrecht() => false;
            public override bool IsForeground() => m_bVordergrund;
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array) => Array.AddRange(m_Eigene);
        }

        class CConfig : CAppProperties
        {
            /// <summary>
            /// Holds the network properties of the third test under a name of its own.
            /// </summary>
            public CConfig() : base("SchedulingTest") { }
        }

        static void WarteBisBeendet(CAssistentSchritt_DatenaktualisierungBase Schritt)
        {
            var Uhr = Stopwatch.StartNew();
            while (Schritt.m_Aktualisierungen.Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            Assert.DoesNotContain(Schritt.m_Aktualisierungen, a => a.IstRunningOderWartestellung());
        }

        /// <summary>
        /// Port 0 makes the OS pick a port, which is released again. The first test then binds an
        /// HttpListener to it, while in the other tests nothing listens there.
        /// </summary>
        static string FreeUrl()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return "http://127.0.0.1:" + Port;
        }

        [Fact]
        public void Steps_WaitForTheStepsTheyAreBoundTo_AndForTheConnectionTest()
        {
            string Url = FreeUrl();
            CZugangsdaten.Current.m_Url1 = Url;
            CZugangsdaten.Current.m_Url2 = "";
            using (var Listener = new HttpListener())
            {
                Listener.Prefixes.Add(Url + "/");
                Listener.Start();
                var Antwort = new ManualResetEventSlim(false);
                // Holds back the reply to the connection test until Antwort is set, so the update
                // that needs the server is still waiting during the 300 ms pause. It returns the
                // path that was requested.
                var Server = Task.Run(() =>
                {
                    HttpListenerContext c = Listener.GetContext();
                    Antwort.Wait(5000);
                    byte[] b = Encoding.UTF8.GetBytes("<WebServerData Version=\"1\"><Status>0</Status><Fehler/></WebServerData>");
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                    return c.Request.Url.AbsolutePath;
                });

                var Schritt = new CSchritt();
                var Erst = new CLokal(Schritt);
                // Reset holds Erst inside DoAktualisierung.
                Erst.m_Frei.Reset();
                var Danach = new CLokal(Schritt);
                Danach.m_ErstFortsetzenWennDieseBeendet.Add(Erst);
                var MitServer = new CLokal(Schritt) { m_bBrauchtVerbindung = true };
                Schritt.m_Eigene.AddRange(new[] { Erst, Danach, MitServer });
                Schritt.StarteTasks();

                // The bound step waits for the running one; the server step for the connection test.
                Thread.Sleep(300);
                Assert.Equal(T_DatenaktualisierungStatus.InArbeit, Erst.m_Status);
                Assert.Equal(T_DatenaktualisierungStatus.WarteAufStart, Danach.m_Status);
                Assert.Equal(T_DatenaktualisierungStatus.WarteAufStart, MitServer.m_Status);

                Erst.m_Frei.Set();
                // Releasing both lets all three updates finish.
                Antwort.Set();
                WarteBisBeendet(Schritt);
                Assert.Equal("/xam/XamVerbindungstest", Server.Result);
                Assert.All(Schritt.m_Aktualisierungen, a => Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus()));
                // The update uses the URL whose connection test was answered.
                Assert.Equal(Url, MitServer.GetUrl());
            }
        }

        [Fact]
        public void FailedConnectionTest_EndsTheStepsThatNeedIt_OthersRun()
        {
            // Nothing listens on this port, so the connection test fails.
            CZugangsdaten.Current.m_Url1 = FreeUrl();
            CZugangsdaten.Current.m_Url2 = "";
            var Schritt = new CSchritt();
            var MitServer = new CLokal(Schritt) { m_bBrauchtVerbindung = true };
            var Lokal = new CLokal(Schritt);
            Schritt.m_Eigene.AddRange(new[] { MitServer, Lokal });
            Schritt.StarteTasks();
            WarteBisBeendet(Schritt);

            Assert.False(Schritt.HabeErfolgreichenVerbindungstest());
            // Only the update that needs the connection fails, with a message containing "keine
            // Verbindung". The local update still succeeds.
            Assert.True(MitServer.IstFehlgeschlagen());
            Assert.Contains("keine Verbindung", MitServer.GetStatus());
            Assert.True(Lokal.IstErfolgreich());
        }

        [Fact]
        public void NetworkSetting_SkipsForbiddenSteps_UnlessIgnored()
        {
            var Config = new CConfig();
            // Aus has the value Never. NurVorne only allows foreground runs, and the step below
            // runs in the background, so both updates end with BeendetDaAusgeschaltet. Ignoriert
            // uses Aus as well but ignores the setting and runs.
            var Aus = new CDatenaktualisierungNetworkProperty(Config, "Sonstiges", "aus", "A", T_DatenaktualisierungNetworkTyp.Boolean, () => true) { m_Value = T_DatenaktualisierungNetworkTyp.Never };
            var NurVorne = new CDatenaktualisierungNetworkProperty(Config, "Sonstiges", "vorne", "V", T_DatenaktualisierungNetworkTyp.NotBackground, () => true);

            var Schritt = new CSchritt { m_bVordergrund = false };
            var Ausgeschaltet = new CLokal(Schritt) { m_Network = Aus };
            var NichtImHintergrund = new CLokal(Schritt) { m_Network = NurVorne };
            var Ignoriert = new CLokal(Schritt) { m_Network = Aus, m_bIgnoreMeteredOderAusgeschaltet = true };
            Schritt.m_Eigene.AddRange(new[] { Ausgeschaltet, NichtImHintergrund, Ignoriert });
            CZugangsdaten.Current.m_Url1 = FreeUrl();
            Schritt.StarteTasks();
            WarteBisBeendet(Schritt);

            Assert.Equal(T_DatenaktualisierungStatus.BeendetDaAusgeschaltet, Ausgeschaltet.m_Status);
            Assert.Equal(T_DatenaktualisierungStatus.BeendetDaAusgeschaltet, NichtImHintergrund.m_Status);
            Assert.True(Ignoriert.IstErfolgreich());
            // An update ended by the network setting may be hidden.
            Assert.True(Schritt.CanHide(Ausgeschaltet));
        }
    }
}
