/*
 * Tests for the start page. The app wraps its main page in a NavigationPage, and the labels on the
 * start page change with the access data and the rights. Both are global, so the test restores the
 * access data and clears the rights in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.Pages;
using PelbeRen.Pages;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class MainPageTests
    {
        /// <summary>The main page with its start views built as on screen.</summary>
        class TestMainPage : MainPage
        {
            public TestMainPage() : base(null) { }

            public List<string> Texte()
            {
                var Stk = new StackLayout();
                AddContent(false, Stk);
                return Stk.Descendants().OfType<Label>().Select(l => l.Text ?? l.FormattedText?.ToString()).Where(t => !string.IsNullOrEmpty(t)).ToList();
            }
        }

        /// <summary>
        /// Replaces the current rights with the given XML fragment, wrapped in a ZR root.
        /// </summary>
        static void SetzeRechte(string Rechte)
        {
            new XmlElementZugangsrecht(CZugangsrecht.Current).ReadFrom(1, XElement.Parse("<ZR><HD>1</HD>" + Rechte + "</ZR>"));
        }

        [Fact]
        public void AppBuildsItsMainPageInANavigationPage()
        {
            var App = new global::PelbeRen.App();
            var Navigation = Assert.IsType<NavigationPage>(App.MainPage);
            Assert.IsType<MainPage>(Navigation.RootPage);
            // Constructing App sets MainPage.Current to the same instance as the navigation root.
            Assert.Same(MainPage.Current, Navigation.RootPage);
        }

        [Fact]
        public void StartButtonsFollowAccessDataAndRights()
        {
            CZugangsdaten Zugang = CZugangsdaten.Current;
            // Saves the connection type, URL and login, so finally can restore them.
            var Vorher = (Zugang.m_VerbindungsTyp, Zugang.m_Url1, Zugang.m_Login);
            try
            {
                // With an unknown connection type, the page offers configuration.
                Zugang.m_VerbindungsTyp = T_VerbindungsTyp.Unbekannt;
                Assert.Contains("Jetzt Konfigurieren", new TestMainPage().Texte());

                // With web server access data but no rights, the page offers an update. The page
                // is only built, so the URL on local port 9 is never contacted.
                Zugang.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
                Zugang.m_Url1 = "http://127.0.0.1:9";
                Zugang.m_Login = "test";
                CZugangsrecht.Current.Clear();
                Assert.Contains("Jetzt aktualisieren", new TestMainPage().Texte());

                // Grants the planner and projects with document access, and denies prospects and
                // maintenance. The expected buttons follow this rights list.
                SetzeRechte("<BstPlaner><Main>1</Main></BstPlaner><ProspektBrowser><Main>0</Main></ProspektBrowser><Dokument><ZugangAusserKontakte>1</ZugangAusserKontakte></Dokument><Projekte><Main>1</Main></Projekte><Wartungen><Main>0</Main></Wartungen>");
                List<string> Texte = new TestMainPage().Texte();
                Assert.Contains("Baustellenplaner", Texte);
                Assert.DoesNotContain("Prospekte", Texte);
                Assert.Contains("Projekte", Texte);
                Assert.DoesNotContain("Wartungen", Texte);   // documents of a kind need its main access, as its name list says

                // Swaps the planner and prospect rights, so the expected buttons swap too.
                SetzeRechte("<BstPlaner><Main>0</Main></BstPlaner><ProspektBrowser><Main>1</Main></ProspektBrowser>");
                Texte = new TestMainPage().Texte();
                Assert.DoesNotContain("Baustellenplaner", Texte);
                Assert.Contains("Prospekte", Texte);
            }
            finally
            {
                (Zugang.m_VerbindungsTyp, Zugang.m_Url1, Zugang.m_Login) = Vorher;
                CZugangsrecht.Current.Clear();
            }
        }
    }
}
