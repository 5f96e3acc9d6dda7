/*
 * Checks the access-right step of the full update against the WebServer that StandInServer starts
 * for each test. StarteUpdate writes the login into CZugangsdaten.Current, runs a step with an
 * optional extra update, and waits up to 10 s. The test then reads the rights that arrived in
 * CZugangsrecht.Current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EnterpriseApplications.Tests.ObbeNex;
using Microsoft.AspNetCore.Builder;
using global::ObbeNex.Base;
using global::ObbeNex.Download;
using global::WebServerBase.Assistenten;
using global::WebServerBase.Datenaktualisierung;
using global::WebServerBase.DownloadTask;
using global::WebServerBase.Zugangsdaten;
using global::WebServerBase.Zugriffsrechte;
using Xunit;

namespace EnterpriseApplications.Tests.WebServer
{
    /// <summary>The stand-in server (stubs/WebServer) on a free loopback port with a copy of its seed data.</summary>
    [Collection("ObbeNexAppData")]
    public class WebServerStubTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets a fresh server with its own
        /// data copy.
        /// </summary>
        readonly StandInServer m_Server = new StandInServer();
        string m_Data => m_Server.m_Data;
        string m_Url => m_Server.m_Url;

        public async Task InitializeAsync()
        {
            await m_Server.Start();
        }

        public async Task DisposeAsync()
        {
            await m_Server.Stop();
        }

        /// <summary>
        /// m_Eigene must be filled before StarteTasks, because AppendAktualisierungen copies it
        /// into the step's list.
        /// </summary>
        class CSchritt : CAssistentSchritt_Datenaktualisierung
        {
            public readonly List<CDatenaktualisierungBase> m_Eigene = new List<CDatenaktualisierungBase>();
            public CSchritt() : base(null, "Test") { }
            public override bool MitZugangsrecht() => true;
            public override bool IsForeground() => true;
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array) => Array.AddRange(m_Eigene);
        }

        class CPlanerListe : CDatenaktualisierung_Dateiliste
        {
            public CPlanerListe(CAssistentSchritt_DatenaktualisierungBase p) : base(p) { }
            public override string GetBezeichnung() => "Baustellenplaner";
            public override string GetCommand() => "XamFileListBstPlaner";
        }

        /// <summary>
        /// The Eigene factory receives the step so the extra update can be built with it as its
        /// parent.
        /// </summary>
        CSchritt StarteUpdate(string Login, string Pwd, Func<CSchritt, CDatenaktualisierungBase> Eigene = null)
        {
            CZugangsdaten.Current.m_Url1 = m_Url;
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = Login;
            CZugangsdaten.Current.m_Password = Pwd;
            var Schritt = new CSchritt();
            if (Eigene != null)
                Schritt.m_Eigene.Add(Eigene(Schritt));
            Schritt.StarteTasks();
            var Uhr = System.Diagnostics.Stopwatch.StartNew();
            // Unlike Sync in ModulSyncTests, this waits at most 10 s and does not assert, so each
            // test checks the result itself.
            while (Schritt.m_Aktualisierungen.Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            return Schritt;
        }

        /// <summary>Job B (full update, access right step): the login's rights and personnel name arrive in CZugangsrecht.</summary>
        [Fact]
        public void Update_FetchesTheAccessRightsOfTheLogin()
        {
            // No extra update is added, so the rights checked below come from the step's own
            // updates.
            CSchritt Schritt = StarteUpdate("anna", "buero");
            Assert.All(Schritt.m_Aktualisierungen, a => Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus()));
            // For the login anna, the seed data gives this personnel name. She may see other
            // users' appointments but may not create any, and she has no planner access.
            Assert.Equal("Meier Anna (A)", CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer);
            Assert.True(CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeTermineAndererNutzer);
            Assert.False(CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeNeuanlageZugang);
            Assert.False(CZugangsrecht.Current.ZugangsInformation_BstPlaner.m_MainZugang);
        }
    }
}
