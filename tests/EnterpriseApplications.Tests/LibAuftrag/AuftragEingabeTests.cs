/*
 * Drives the order app's input screens through their Xamarin.Forms element trees, with no renderer
 * involved. It seeds users, builds pages and their content, and finds buttons, images and labels
 * by walking logical children with Alle. It then fires clicks and taps on them and checks what the
 * app wrote or shows. The personnel test pushes two pages onto a navigation stack and reads the
 * change file the OK tap leaves in the temp folder. The web-server test swaps the login data and
 * the access right, and puts them back in finally. The collection attribute keeps these tests from
 * running in parallel with others that share the same app data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using global::LibAuftrag.DocView;
using global::LibAuftrag.Pages;
using global::LibAuftrag.XMLElement;
using global::ObbeNex.AcrIOReplacement;
using global::ObbeNex.Base;
using global::PelbeRen.Nutzer.XMLElement;
using global::PelbeRen.ZeitmgmtBase.Base;
using global::PelbeRen.ZeitmgmtBase.DocView;
using global::WebServerBase.Zugangsdaten;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace EnterpriseApplications.Tests.LibAuftrag
{
    /// <summary>
    /// The order app's (002) input pages as the user walks them: the personnel edit, the main
    /// page's menu for a web-server user and a new time sheet in the diary.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class AuftragEingabeTests
    {
        /// <summary>The users of the seed (workers and employees).</summary>
        static void Nutzer()
        {
            // Writes the user document that the personnel and time-sheet tests pick from, then
            // blocks on the serial-number update so that it has finished before the test goes on.
            var Doc = new CNutzerDoc();
            // IDs 1 and 2 each appear twice, once as a worker and once as an employee;
            // bAngestellter keeps the pairs apart. Every user gets m_XmlIstEinsatzFuerZeit set.
            foreach (var (Name, ID, bAngestellter) in new[] { ("Huber Max (M)", 1, false), ("Becker Tom (M)", 2, false), ("Meier Anna (A)", 1, true), ("Schmid Karl (A)", 2, true) })
                Doc.m_Daten.GetList().Add(new XMLElementNutzer { m_XmlName = { Value = Name }, m_XmlID = { Value = ID }, m_XmlIstAngestellter = { Value = bAngestellter }, m_XmlIstEinsatzFuerZeit = { Value = true } });
            // Saves under the document's own file name; a failed save stops the test here rather
            // than later with missing users.
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow(Doc.m_Filename)));
            CSeriennummernHelper.Current.Update().Wait();
        }

        /// <summary>
        /// Walks the tree depth first and lazily. Each element is yielded before its logical
        /// children, and only if it is a T. For example, a StackLayout holding a Button yields just
        /// the Button when T is Button.
        /// </summary>
        internal static IEnumerable<T> Alle<T>(Element e)
        {
            if (e is T t)
                yield return t;
            foreach (Element Kind in ((IElementController)e).LogicalChildren)
                foreach (T x in Alle<T>(Kind))
                    yield return x;
        }

        /// <summary>
        /// Exposes the protected AddContent so the test can build the edit view's content into a
        /// StackLayout of its own.
        /// </summary>
        class CPersonal : CEditMitAng_EingabeView
        {
            public CPersonal(PageShowPersonal p) : base(p) { }
            public void Baue(StackLayout Inhalt) => AddContent(false, Inhalt);
        }

        [Fact]
        public void Personal_MitWeiterDurchDieTabs_OKSchreibtDieAenderungUndKehrtZurHauptseiteZurueck()
        {
            Nutzer();
            // The stack is Haupt, then Personal, then Edit; the OK tap must bring it back to Haupt
            // for the wait further down to succeed.
            var Haupt = new MainPageMFAutftrag();
            var Nav = new NavigationPage(Haupt);
            var Personal = new PageShowPersonal((CMFAuftragView)AuftragDokuTests.LadeAuftrag().CreateView());
            var Edit = new CPersonal(Personal);
            Nav.PushAsync(Personal).Wait();
            Nav.PushAsync(Edit).Wait();
            // All three tabs are initialised before Baue builds the content from them.
            Edit.m_Tab_BauleiterWahl.InitDataBk();
            Edit.m_Tab_VorarbeiterWahl.InitDataBk();
            Edit.m_Tab_MitarbeiterWahl.InitDataBk();
            var Inhalt = new StackLayout();
            Edit.Baue(Inhalt);

            // Bauleiter -> Vorarbeiter -> Mitarbeiter, where Huber Max is added.
            for (int i = 0; i < 2; i++)
                ((IButtonController)Alle<Button>(Inhalt).Single(b => b.Text == "Weiter" && b.IsVisible)).SendClicked();
            // Two presses of the one visible "Weiter" move from the first tab to the third; Single
            // throws if no such button, or more than one, is visible.
            Assert.Same(Edit.m_Tab_MitarbeiterWahl, Edit.m_Tab_MitarbeiterWahl.m_TabHeaderCtrl.m_CurTab);
            // The names are given as Becker, then Huber, yet the change file lists Huber first, so
            // the written order does not follow the order given here.
            Edit.m_Tab_MitarbeiterWahl.SetInitialeSelection(new[] { "Becker Tom (M)", "Huber Max (M)" });
            // Finds the OK image by its file name among the visible images, then fires every tap
            // recognizer it has.
            Image OK = Alle<Image>(Edit).Single(b => b.IsVisible && (b.Source as FileImageSource)?.File == "ok.png");
            foreach (TapGestureRecognizer Tap in OK.GestureRecognizers.OfType<TapGestureRecognizer>())
                Tap.SendTapped(OK);

            // Polls for up to five seconds until both pushed pages are gone and the main page is
            // current again.
            Assert.True(FormsPlatform.PlatformServices.RunUntil(() => Nav.CurrentPage == Haupt, TimeSpan.FromSeconds(5)));
            Assert.True(Haupt.m_bDoAktualisierungInOnAppAppearing && Haupt.m_bUpdateAuftrag);
            string Datei = Path.Combine(MFFSFileSystem.Current.Temp.FullName, "UpdateAuftragData.xml");
            XElement Aenderung = XElement.Load(Datei);
            // Deleted after loading so that it does not reach other tests; the sync test expects
            // "keine Daten" when this temp file is absent.
            File.Delete(Datei);
            Assert.Equal("4711", (string)Aenderung.Element("D"));
            Assert.Equal("1", (string)Aenderung.Element("HM"));
            Assert.Equal(new[] { "Huber Max (M)", "Becker Tom (M)" }, Aenderung.Elements("M").Select(m => m.Value));
            Assert.Equal("0", (string)Aenderung.Element("HV"));
        }

        [Fact]
        public void WebServer_MenueBietetJetztAktualisierenUndEinstellungen()
        {
            CZugangsdaten Z = CZugangsdaten.Current;
            var Vorher = (Z.m_VerbindungsTyp, Z.m_Url1, Z.m_Login);
            var Recht = global::LibAuftrag.Base.CZugangsrechtAuftrag.Current;
            bool bVorher = Recht.m_HabeDatenVonWebServer;
            // A plain object serves as the subscriber key, so the Unsubscribe in finally removes
            // exactly this subscription.
            var Empfaenger = new object();
            try
            {
                (Z.m_VerbindungsTyp, Z.m_Url1, Z.m_Login) = (T_VerbindungsTyp.WebServer, "http://127.0.0.1:1", "max");
                Recht.m_HabeDatenVonWebServer = true;
                // With IsPlatformEnabled set, Xamarin.Forms sends an action-sheet request through
                // MessagingCenter at once instead of holding it back, which is what the
                // subscription below catches.
                var Haupt = new MainPageMFAutftrag { IsPlatformEnabled = true };
                var Nav = new NavigationPage(Haupt);
                ActionSheetArguments Menue = null;
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Empfaenger, Page.ActionSheetSignalName, (p, a) => Menue = a);
                Haupt.MenuButton_Clicked();
                // Menue stays null if no action sheet was sent, and the check then fails with an
                // exception.
                Assert.Contains("Jetzt Aktualisieren", Menue.Buttons);
                // Completes the action sheet as though the user had chosen "Einstellungen", which
                // should lead to the settings page.
                Menue.SetResult("Einstellungen");
                Assert.True(FormsPlatform.PlatformServices.RunUntil(() => Nav.CurrentPage != Haupt, TimeSpan.FromSeconds(5)));
                Assert.IsType<PageDatenaktualisierungConfig_MFAuftrag>(Nav.CurrentPage);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Empfaenger, Page.ActionSheetSignalName);
                (Z.m_VerbindungsTyp, Z.m_Url1, Z.m_Login) = Vorher;
                Recht.m_HabeDatenVonWebServer = bVorher;
            }
        }

        class CZeit : CBautagebuchStdZettelView_CreateNew
        {
            /// <summary>
            /// The view is built on a new time-sheet document created for the given diary.
            /// </summary>
            public CZeit(CBautagebuchDoc Btb) : base(new CBautagebuchStdZettelDoc_CreateNew(Btb)) { }
            public void Baue(StackLayout Inhalt) => AddContent(false, Inhalt);
        }

        [Fact]
        public void Stundenzettel_BuchtDieWahlDesMitarbeiterTabs_VorgabeUndBeginnAusDemAuftrag()
        {
            Nutzer();
            var Btb = new CBautagebuchDoc(AuftragDokuTests.LadeAuftrag());
            var Vorher = new XmlElementBtbStdZettelItem();
            Vorher.m_XmlDatum.Value = T_Datum.Now;
            Vorher.m_XmlZeit.Value = new T_Zeit(7, 0, 0);
            // Starting at 7:00 with a span of 5 gives an end of 12:00, which the new sheet must
            // take as its start.
            Vorher.m_XmlZeitspanne.Value = 5;
            Btb.m_StdZettel.GetList().Add(Vorher);
            var Zeit = new CZeit(Btb);
            Zeit.Baue(new StackLayout());

            // The new sheet starts at the end of the last one (12:00), and its "Beginn" says so.
            List<string> Texte = Alle<Label>(Zeit.m_TabZeiten.m_Content).Select(l => l.Text).ToList();
            // Reads the label that follows the "Beginn" label. If "Beginn" were missing, IndexOf
            // would return -1 and the check would read the first label instead.
            Assert.Equal("12:00", Texte[Texte.IndexOf("Beginn") + 1]);
            // The order's staff is the tab's preset; only the pick is booked.
            Zeit.m_TabMitarbeiter.InitDataBk();
            // Before any pick, the tab's selection is the order's staff: Huber Max first, then
            // Becker Tom.
            Assert.Equal(new[] { "Huber Max (M)", "Becker Tom (M)" }, Zeit.m_TabMitarbeiter.GetSelectedItems().Select(m => m.GetText()));
            Zeit.m_TabMitarbeiter.SetInitialeSelection(new[] { "Huber Max (M)" });
            Zeit.m_TabZeiten.m_Produktiv = 2;
            Assert.True(CSuccessResult.Success(Zeit.CreateItem(out var Neu)));
            // Only Huber Max, user ID 1, is booked as a worker. No employee was picked, so the
            // employee array stays empty.
            Assert.Equal(new[] { 1 }, Neu.m_XmlMitarbeiterIDArray.GetList());
            Assert.Empty(Neu.m_XmlAngestelltenIDArray.GetList());
            Assert.Equal("12:00", Neu.m_XmlZeit.Value.ToString());
        }
    }
}
