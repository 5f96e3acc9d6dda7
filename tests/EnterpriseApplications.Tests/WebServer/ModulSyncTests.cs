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
        readonly string m_Data = Path.Combine(Path.GetTempPath(), "ModulSync_" + Guid.NewGuid().ToString("N"));
        WebApplication m_App;

        static string Quelle([System.Runtime.CompilerServices.CallerFilePath] string Pfad = "") => Pfad;

        public async Task InitializeAsync()
        {
            string Seed = Path.GetFullPath(Path.Combine(Quelle(), "../../../../stubs/WebServer/data"));
            foreach (string f in Directory.GetFiles(Seed, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(m_Data, Path.GetRelativePath(Seed, f))));
                File.Copy(f, Path.Combine(m_Data, Path.GetRelativePath(Seed, f)));
            }
            m_App = global::WebServer.Program.CreateApp(new[] { "--port", "0", "--data", m_Data });
            await m_App.StartAsync();
        }

        public async Task DisposeAsync()
        {
            await m_App.StopAsync();
            Directory.Delete(m_Data, true);
        }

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
            CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
            CZugangsdaten.Current.m_Url1 = m_App.Urls.First();
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = Login;
            CZugangsdaten.Current.m_Password = Pwd;
            var Schritt = new CSchritt(Add);
            Schritt.StarteTasks();
            var Uhr = System.Diagnostics.Stopwatch.StartNew();
            while (Schritt.m_Aktualisierungen.Any(a => a.IstRunningOderWartestellung()) && Uhr.ElapsedMilliseconds < 20000)
                Thread.Sleep(20);
            Assert.All(Schritt.m_Aktualisierungen, a => Assert.True(a.IstErfolgreich(), a.GetBezeichnung() + ": " + a.GetStatus()));
        }

        /// <summary>D3: the planner months are fetched (bulk) into the month files.</summary>
        [Fact]
        public void BstPlaner_MonthFilesArrive()
        {
            Sync("max", "geheim", CAktualisierungDirect_BstPlaner.AddTo);
            var Monat = new CBstPlanerMonatDoc(new global::PelbeRen.Termine.Base.CMonatJahr(2026, 12));
            Assert.True(CSuccessResult.Success(Monat.OnOpenDocumentNow()));
            Assert.Equal(new[] { "Kran ab 8 Uhr vor Ort", "" }, Monat.m_XmlData.GetList().Select(j => j.m_XmlPlanerNotiz.Value));
        }
    }
}
