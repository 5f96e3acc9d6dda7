/*
 * Checks the order and construction-diary code of LibAuftrag against the seed order 4711, which
 * LadeAuftrag copies into the PC order folder and opens before nearly every test.
 * GebuchtesBautagebuch adds one time entry, one material and one machine booking to a new diary,
 * and several tests build on that diary. The UI tests show pages without a real screen: they send
 * Appearing, then call PlatformServices.RunUntil to work the main-thread queue until the lists are
 * filled or 30 seconds pass. Protected or private members are reached through small subclasses or
 * reflection. The Collection attribute puts these tests in the shared ObbeNexAppData folder, so
 * they run one after the other and files they leave behind are seen by later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FormsPlatform;
using global::FenveLio.Wetter;
using global::LibAuftrag.Base;
using global::LibAuftrag.DocView;
using global::LibAuftrag.HtmlWriter;
using global::LibAuftrag.Pages;
using global::LibAuftrag.Tab;
using global::LibAuftrag.Wetter;
using global::LibAuftrag.XMLElement;
using global::ObbeNex.AcrIOReplacement;
using global::ObbeNex.Base;
using global::ObbeNex.HtmlHelper;
using global::PelbeRen.Material.XMLElement;
using global::PelbeRen.Posten.XMLElement;
using global::PelbeRen.ZeitmgmtBase.XMLElement;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace EnterpriseApplications.Tests.LibAuftrag
{
    /// <summary>
    /// One order (002): the order file and its index entry, a construction diary booked, signed,
    /// saved and read back, its HTML page for signing, and the rules around starting a diary.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class AuftragDokuTests
    {
        /// <summary>
        /// CallerFilePath gives the path of this source file at compile time, so seed data can be
        /// found relative to the source tree whatever the working directory is.
        /// </summary>
        static string Quelle([System.Runtime.CompilerServices.CallerFilePath] string Pfad = "") => Pfad;

        /// <summary>The folder of the orders from the PC (ProjektePC), which the index covers.</summary>
        static string PCDatei(string Name) => new CMFAuftragDoc { m_bIsMobilePath = false }.GetDocumentFolder().GetFile(Name).FullName;

        /// <summary>The seed order 4711 in ProjektePC, opened as the app opens it.</summary>
        internal static CMFAuftragDoc LadeAuftrag()
        {
            // Traced from the source path, the four ".." steps remove the file name, LibAuftrag,
            // EnterpriseApplications.Tests and tests, which leaves the repository root. Overwrite
            // is true, so each call replaces the copy left by an earlier test in the shared
            // folder.
            File.Copy(Path.GetFullPath(Path.Combine(Quelle(), "../../../../stubs/WebServer/data/files/JobsAuftrag/4711.xmfa")), PCDatei("4711.xmfa"), true);
            var Auftrag = new CMFAuftragDoc();
            // The order is opened from its path in ProjektePC, the folder the index database
            // scans, so the index tests can find it under "4711.xmfa".
            Assert.True(CSuccessResult.Success(Auftrag.OnOpenDocumentNow(PCDatei("4711.xmfa"))));
            return Auftrag;
        }

        [Fact]
        public void Auftrag_GelesenUndImIndex_DefekteDateiBleibtNichtSynchron()
        {
            CMFAuftragDoc Auftrag = LadeAuftrag();
            Assert.Equal("Dachsanierung Müller", Auftrag.m_Data.m_XmlBV.Value);
            Assert.Equal("München", Auftrag.m_Data.m_BstAdresse.m_XmlOrt.Value);
            // A cut-off order file in the same folder lets the index show how it handles a file it
            // cannot read.
            File.WriteAllText(PCDatei("kaputt.xmfa"), "<MFAuftrag><BID>nicht");

            var Index = new CAuftragIndexDatenbank();
            // Building the database reads the order files in ProjektePC; the test expects BstID 12
            // and the street, which come from the seed order.
            Index.InitDatenbankNow(null);
            CAuftragIndexDatenbankItem Item = Index.FindItem("4711.xmfa", out int Pos);
            Assert.NotNull(Item);
            Assert.Equal(12, Item.m_BstID.Value);
            Assert.Equal("Hauptstr. 1", Item.m_BstAdresse.m_XmlStrasse.Value);
            // The seed order reads correctly, so it is in the normal list only; the broken file is
            // in the not-synchronised list only.
            Assert.Null(Index.FindNotSyncItem("4711.xmfa", out _));
            Assert.Null(Index.FindItem("kaputt.xmfa", out _));
            Assert.NotNull(Index.FindNotSyncItem("kaputt.xmfa", out _));

            // The index file is read back by a new database without opening the order again.
            var Wieder = new CAuftragIndexDatenbank();
            Wieder.InitDatenbankNow(null);
            Assert.Equal(12, Wieder.FindItem("4711.xmfa", out _).m_BstID.Value);
            // The broken file is deleted because the folder is shared and later index builds would
            // see it.
            File.Delete(PCDatei("kaputt.xmfa"));
        }

        /// <summary>
        /// Builds an unsaved diary for the order with 8 hours and a 0.5 pause, 120 Stk of
        /// Biberschwanz and 3 h of Dachkran. The asserts in the tests rely on these numbers.
        /// </summary>
        static CBautagebuchDoc GebuchtesBautagebuch(CMFAuftragDoc Auftrag)
        {
            var Btb = new CBautagebuchDoc(Auftrag);
            var Zeit = new XmlElementBtbStdZettelItem();
            Zeit.m_XmlDatum.Value = new T_Datum(14, 12, 2026);
            Zeit.m_XmlZeitspanne.Value = 8;
            Zeit.m_XmlPause.Value = 0.5;
            Btb.m_StdZettel.GetList().Add(Zeit);
            var Material = new XmlElementVerbrauchtesMaterial();
            Material.m_XmlKurztext1.Value = "Biberschwanz";
            Material.m_XmlMasseinheit.Value = "Stk";
            Material.m_XmlVerbrauchteMenge.Value = 120;
            Btb.m_MaterialVerbrauch.GetList().Add(Material);
            var Maschine = new XmlElementVerbrauchteMaschine();
            Maschine.m_XmlBezeichnung.Value = "Dachkran";
            Maschine.m_XmlEinheit.Value = "h";
            Maschine.m_XmlBedarf.Value = 3;
            Btb.m_MaschinenVerbrauch.GetList().Add(Maschine);
            return Btb;
        }

        [Fact]
        public void Bautagebuch_GebuchtUnterschriebenGespeichertUndGelesen()
        {
            CBautagebuchDoc Btb = GebuchtesBautagebuch(LadeAuftrag());
            // One pen stroke with two points stands in for a signature, and the read-back test
            // counts those two points.
            var Strich = new CDrawingObjectPath(true);
            Strich.AddPoint(new SKPoint(1, 2));
            Strich.AddPoint(new SKPoint(30, 40));
            Btb.m_Unterschrift.GetList().Add(Strich);
            Btb.m_XmlElement_Abgeschlossen.Value = true;
            // The diary is saved and opened again under the same file name, so both calls have to
            // resolve to the same location.
            Assert.True(CSuccessResult.Success(Btb.OnSaveDocumentNow("4711_202612141200000000.xmfbtb")));

            var Gelesen = new CBautagebuchDoc();
            Assert.True(CSuccessResult.Success(Gelesen.OnOpenDocumentNow("4711_202612141200000000.xmfbtb")));
            // BstID 12 was never set on the diary itself; it is read back from data the diary took
            // from the order.
            Assert.Equal(12, Gelesen.m_BstID.Value);
            Assert.Equal(8, Gelesen.m_StdZettel.GetList()[0].m_XmlZeitspanne.Value);
            Assert.Equal(120, Gelesen.m_MaterialVerbrauch.GetList()[0].m_XmlVerbrauchteMenge.Value);
            Assert.Equal("Dachkran", Gelesen.m_MaschinenVerbrauch.GetList()[0].m_XmlBezeichnung.Value);
            Assert.Equal(2, Gelesen.m_Unterschrift.GetList()[0].m_Points.Count);
            // Signed and closed: the diary can no longer be edited.
            Assert.False(Gelesen.KannEditieren());
        }

        [Fact]
        public void HtmlFuerUnterschrift_ZeigtNurGefuellteAbschnitte()
        {
            CBautagebuchDoc Btb = GebuchtesBautagebuch(LadeAuftrag());
            var Mem = new CHtmlWriterMem();
            // Writes into memory rather than a file, so the test can look for the sections in the
            // returned string.
            new CHtmlWriterBautagebuchFuerUnterschrift(Btb, Mem).WriteHtml();
            string Html = Mem.m_Mem.ToString();
            Assert.Contains("<h2>Stundenzettel</h2>", Html);
            Assert.Contains("Biberschwanz", Html);
            Assert.Contains("Dachkran", Html);
            // No notes and no extra work (Regie): those sections are left out.
            Assert.DoesNotContain("Notizen", Html);
            Assert.DoesNotContain("Regie", Html);
        }

        [Fact]
        public void PflichtformulareUndRegieHinweis()
        {
            var Formular = new XmlElementFormular();
            var Keine = new List<CBautagebuchListViewItemFile>();
            var Eine = new List<CBautagebuchListViewItemFile> { null };
            // BeiErsterArbeitsDoku: the form is required when the list of existing diaries is
            // empty and not required once the list has one entry.
            Formular.m_XmlVerwendungFormular.Value = (int)T_VerwendungFormular.VerwendungFormular_BeiErsterArbeitsDoku;
            Assert.True(Formular.IstAuszufuellen(Keine));
            Assert.False(Formular.IstAuszufuellen(Eine));
            // BeiJederArbeitsDoku stays required with an existing diary, and BeiBedarf is not
            // required even with none.
            Formular.m_XmlVerwendungFormular.Value = (int)T_VerwendungFormular.VerwendungFormular_BeiJederArbeitsDoku;
            Assert.True(Formular.IstAuszufuellen(Eine));
            Formular.m_XmlVerwendungFormular.Value = (int)T_VerwendungFormular.VerwendungFormular_BeiBedarf;
            Assert.False(Formular.IstAuszufuellen(Keine));

            // The time-and-material banner: hidden for a pure contract diary, "Regiearbeiten" in
            // Regie mode, "Auftragsarbeiten" in contract mode once Regie work exists.
            var Btb = new CBautagebuchDoc(LadeAuftrag());
            // The banner reads the diary's mode and content only when UpdateHinweisRegiestunden is
            // called, so each change below is followed by a call.
            var Hinweis = new CHinweisRegiestundenOben(Btb);
            Hinweis.UpdateHinweisRegiestunden();
            Assert.False(Hinweis.IsVisible);
            Btb.m_bRegiemodus = true;
            // The note gives the diary content while it is in Regie mode; the later contract-mode
            // check needs this Regie work to be present.
            Btb.m_XmlNotizen.GetList().Add("Zusatzarbeit Kamin");
            Hinweis.UpdateHinweisRegiestunden();
            Assert.True(Hinweis.IsVisible);
            Assert.Equal("Regiearbeiten", ((Xamarin.Forms.Label)Hinweis.Content).Text);
            Btb.m_bRegiemodus = false;
            Hinweis.UpdateHinweisRegiestunden();
            Assert.True(Hinweis.IsVisible);
            Assert.Equal("Auftragsarbeiten", ((Xamarin.Forms.Label)Hinweis.Content).Text);
        }

        /// <summary>The view's warnings as its shortcut menu builds them (BuildWarnungen).</summary>
        static List<string> Warnungen(CBautagebuchView View)
        {
            // BuildWarnungen and m_strWarnungen are private and are found by name, so renaming
            // either one makes GetMethod or GetField return null and the test fails.
            var Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(CBautagebuchView).GetMethod("BuildWarnungen", Flags).Invoke(View, null);
            return (List<string>)typeof(CBautagebuchView).GetField("m_strWarnungen", Flags).GetValue(View);
        }

        [Fact]
        public void GrosseFotodokumentation_GibtWarnung()
        {
            var Btb = new CBautagebuchDoc(LadeAuftrag());
            var View = new CBautagebuchView(Btb);
            var Foto = new global::ObbeNex.Base.XmlElement_ReSyncVonPC_FotoDoku_SingleItem();
            // 49 × 1048576 characters is 49 MiB of base64 picture data, and on its own this gives
            // no warning.
            Foto.m_XmlFotoDirektBase64.Value = new string('A', 49 * 1048576);
            Btb.m_FotoDoku.m_XmlSingleItemArray.GetList().Add(Foto);
            Assert.Empty(Warnungen(View));
            // Over 50 MB with the voice note.
            Foto.m_XmlSoundRecordFileBase64.Value = new string('B', 2 * 1048576);
            // With the 2 MiB voice note added the total is 51 MiB, and exactly one warning with
            // this text is expected.
            Assert.Contains("Große Fotodokumentation", Assert.Single(Warnungen(View)));
        }

        /// <summary>
        /// The subclass makes the protected location and place-name lookups callable from the test.
        /// </summary>
        class CPageWetterFuerAuftrag : global::LibAuftrag.Wetter.PageWetterFuerAuftrag
        {
            public CPageWetterFuerAuftrag(CMFAuftragDoc Auftrag) : base(Auftrag) { }
            public Xamarin.Essentials.Location Position(ref string Fehlermeldung) => GetLocationNow(ref Fehlermeldung);
            public string Ort => GetCurrentOrtText();
        }

        /// <summary>The order's weather takes the site's position from its postcode in the geodata.</summary>
        [Fact]
        public void Wetter_PositionAusDerPLZDerBaustelle_UnbekanntePLZGibtMeldung()
        {
            CMFAuftragDoc Auftrag = LadeAuftrag();
            var Page = new CPageWetterFuerAuftrag(Auftrag);
            string Fehler = "";
            Xamarin.Essentials.Location Position = Page.Position(ref Fehler);
            // These ranges hold for the postcode of the seed order's site in München.
            Assert.InRange(Position.Latitude, 48.13, 48.15);
            Assert.InRange(Position.Longitude, 11.56, 11.59);
            Assert.Equal("München", Page.Ort);

            // The page holds the same order object, so the changed postcode is used by the next
            // lookup without building the page again.
            Auftrag.m_Data.m_BstAdresse.m_XmlPlz.Value = "99999";
            // An unknown postcode gives a null position, and the message comes back through the
            // ref parameter.
            Assert.Null(Page.Position(ref Fehler));
            Assert.Equal("PLZ \"99999\" ist nicht in Geodatenbank enthalten.", Fehler);
        }

        /// <summary>
        /// Two bookings of the same material or machine on one work item show as one line with the summed quantity,
        /// and that line gets the work item's planned need.
        /// </summary>
        [Fact]
        public void Leistung_GleichesMaterialUndMaschineZweimalGebucht_EineZeileMitSummeUndBedarf()
        {
            CMFAuftragDoc Auftrag = LadeAuftrag();
            var Leistung = new XmlElementSingleLeistung();
            Leistung.m_XmlLeistungGuid.Value = "{L-1}";
            Leistung.m_XmlSollMenge.Value = 50;
            var Variante = new XmlElementPosten_Materialvariante();
            var Geplant = new XmlElementPosten_Material();
            (Geplant.m_XmlBez1.Value, Geplant.m_XmlBedarf.Value, Geplant.m_XmlVerschnitt.Value) = ("Biberschwanz", 2, 10);
            Variante.m_XmlMaterialArray.GetList().Add(Geplant);
            Leistung.m_XmlPosten.m_XmlMaterialvarianten.GetList().Add(Variante);
            var GeplanteMaschine = new XmlElementPosten_Maschine();
            (GeplanteMaschine.m_XmlBezeichnung.Value, GeplanteMaschine.m_XmlBedarf.Value) = ("Dachkran", 0.5);
            Leistung.m_XmlPosten.m_XmlMaschinenArray.GetList().Add(GeplanteMaschine);
            Auftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList().Add(Leistung);
            CBautagebuchDoc Btb = GebuchtesBautagebuch(Auftrag);
            // Only bookings tied to the work item's Guid count, so the booking from
            // GebuchtesBautagebuch is linked to {L-1} as well.
            Btb.m_MaterialVerbrauch.GetList()[0].m_XmlLeistungGuid.Value = "{L-1}";
            var Nochmal = new XmlElementVerbrauchtesMaterial();
            (Nochmal.m_XmlKurztext1.Value, Nochmal.m_XmlMasseinheit.Value, Nochmal.m_XmlVerbrauchteMenge.Value, Nochmal.m_XmlLeistungGuid.Value) = ("Biberschwanz", "Stk", 30, "{L-1}");
            Btb.m_MaterialVerbrauch.GetList().Add(Nochmal);
            Btb.m_MaschinenVerbrauch.GetList()[0].m_XmlLeistungGuid.Value = "{L-1}";
            var MaschineNochmal = new XmlElementVerbrauchteMaschine();
            (MaschineNochmal.m_XmlBezeichnung.Value, MaschineNochmal.m_XmlEinheit.Value, MaschineNochmal.m_XmlBedarf.Value, MaschineNochmal.m_XmlLeistungGuid.Value) = ("Dachkran", "h", 2, "{L-1}");
            Btb.m_MaschinenVerbrauch.GetList().Add(MaschineNochmal);

            var Helper = new CGebuchteZeitenMengenUndMaterialHelper(Leistung, new List<CBautagebuchDoc> { Btb });
            // The expected sums are 120 + 30 = 150 Stk and 3 + 2 = 5 h.
            Assert.Equal(150, Helper.GebuchtesMaterial.Single().m_GebuchteMenge);
            // The expected need is 2 × 50 = 100, and 10 more from Verschnitt 10 gives 110,
            // compared to six decimal places. For the machine, 0.5 × 50 = 25.
            Assert.Equal(110, Helper.GebuchtesMaterial.Single().m_Materialbedarf, 6);
            Assert.Equal(5, Helper.GebuchteMaschinen.Single().m_GebuchteMenge);
            Assert.Equal(25, Helper.GebuchteMaschinen.Single().m_Bedarf);
        }

        /// <summary>A weather row of a closed diary is tapped: there is no delete button to show.</summary>
        [Fact]
        public void Wetter_AbgeschlossenesBautagebuch_AntippenOhneFehler()
        {
            var Btb = new CBautagebuchDoc(LadeAuftrag());
            // The diary is closed, and the test expects no trash image after a row is tapped.
            Btb.m_XmlElement_Abgeschlossen.Value = true;
            var Zeile = new XmlAuftragWetterErgebnis();
            Zeile.m_XmlItemArray.GetList().Add(new XmlWetterErgebnisItem());
            Btb.m_XmlWetterArray.GetList().Add(Zeile);
            var Seite = new PageWetterShow(new CBautagebuchView(Btb));
            ((IPageController)Seite).SendAppearing();
            IEnumerable<WetterItem> Zeilen() => AuftragEingabeTests.Alle<ListView>(Seite).SelectMany(l => l.ItemsSource?.Cast<WetterItem>() ?? new WetterItem[0]);
            // The weather list fills asynchronously after Appearing, and RunUntil works the queue
            // until a row is shown or 30 seconds pass.
            Assert.True(PlatformServices.RunUntil(() => Zeilen().Any(), TimeSpan.FromSeconds(30)));
            Seite.Execute(Zeilen().First());
            Assert.DoesNotContain(AuftragEingabeTests.Alle<Image>(Seite), b => (b.Source as FileImageSource)?.File == "trash.png");
        }

        class CMaterialWahl : CEdit_BautagebuchMaterialWahl
        {
            public CMaterialWahl(PageMaterialverbrauchEdit Edit) : base(Edit) { }
            public CSuccessResult Waehle(XmlElementMaterial Artikel)
            {
                // The choice is put straight into the protected tab field, as if the user had
                // picked it. OnUpdateData then runs and its task is waited on with Result.
                m_Tab_MaterialWahl.m_FreieEingabe = new CGewaehltesMaterial(Artikel, null);
                return OnUpdateData().Result;
            }
        }

        class CMaschinenWahl : CEdit_BautagebuchMaschinenWahl
        {
            public CMaschinenWahl(PageMaschinenverbrauchEdit Edit) : base(Edit) { }
            public CSuccessResult Waehle(XmlElementMaschinenItem Maschine)
            {
                // Same as for material: the chosen machine is set on the tab and the update is run
                // synchronously.
                m_Tab_MaschinenWahl.m_SelMat = new CGewaehlteMaschine(Maschine, null);
                return OnUpdateData().Result;
            }
        }

        /// <summary>Another article (machine) chosen on a booking's edit page keeps the booked quantity.</summary>
        [Fact]
        public void Buchung_AndererArtikelOderAndereMaschineAufDerBearbeitenSeite_MengeBleibt()
        {
            CBautagebuchDoc Btb = GebuchtesBautagebuch(LadeAuftrag());
            // The edit page is opened for the first material booking, which is 120 Stk of
            // Biberschwanz.
            var Edit = new PageMaterialverbrauchEdit(new CBautagebuchMaterialView(Btb), Btb.m_MaterialVerbrauch.GetList()[0]);
            var Artikel = new XmlElementMaterial();
            (Artikel.m_XmlKurztext1.Value, Artikel.m_XmlKurztext2.Value, Artikel.m_XmlMasseinheit.Value) = ("Dachpfanne", "klassisch rot", "Stk");

            Assert.True(CSuccessResult.Success(new CMaterialWahl(Edit).Waehle(Artikel)));
            Assert.Equal("Dachpfanne", Edit.m_NewItem.m_XmlKurztext1.Value);
            // The article changes to Dachpfanne and the quantity of 120 is kept.
            Assert.Equal(120, Edit.m_NewItem.m_XmlVerbrauchteMenge.Value);

            // A master machine comes with its own (default) quantity, which the booking does not take over.
            var MaschinenEdit = new PageMaschinenverbrauchEdit(new CBautagebuchMaschinenView(Btb), Btb.m_MaschinenVerbrauch.GetList()[0]);
            var Maschine = new XmlElementMaschinenItem();
            (Maschine.m_XmlBezeichnung.Value, Maschine.m_XmlEinheit.Value) = ("Hubsteiger", "Tag");
            Assert.True(CSuccessResult.Success(new CMaschinenWahl(MaschinenEdit).Waehle(Maschine)));
            // The display text combines the kept 3 with the new machine's unit "Tag" and its name.
            Assert.Equal("3 Tag Hubsteiger", MaschinenEdit.m_NewItem.m_DisplayText);
        }

        /// <summary>
        /// The test's UI thread: what the page posts to it (resumed awaits, errors of its async handlers) goes to the
        /// platform's main-thread queue, as Device.BeginInvokeOnMainThread and animation frames do; RunUntil runs it.
        /// </summary>
        class CUIThread : SynchronizationContext
        {
            /// <summary>
            /// Continuations the page posts are queued on the platform's main thread and run only
            /// inside RunUntil, not on a thread-pool thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => PlatformServices.Post(() => d(state));
        }

        /// <summary>A day deleted from the first of two weather rows (forecasts) of a diary; the rest stays.</summary>
        [Fact]
        public void Wetter_TagDerErstenVonZweiZeilenGeloescht_RestBleibt()
        {
            var Btb = new CBautagebuchDoc(LadeAuftrag());
            foreach (string Ort in new[] { "Freising", "Moosburg" })
            {
                var Zeile = new XmlAuftragWetterErgebnis { m_XmlStationName = { Value = Ort } };
                // Two rows with two days each: four days in all at the start.
                Zeile.m_XmlItemArray.GetList().AddRange(new[] { new XmlWetterErgebnisItem(), new XmlWetterErgebnisItem() });
                Btb.m_XmlWetterArray.GetList().Add(Zeile);
            }
            // IsPlatformEnabled is set on this page, unlike in the closed-diary test.
            var Seite = new PageWetterShow(new CBautagebuchView(Btb)) { IsPlatformEnabled = true };
            var Empfaenger = new object();
            // Any alert the page shows is answered with true right away, so the delete prompt is
            // accepted without anyone at the screen.
            MessagingCenter.Subscribe<Page, AlertArguments>(Empfaenger, Page.AlertSignalName, (p, a) => a.SetResult(true));
            // The earlier context is saved here and restored in finally, so other tests on this
            // thread keep their own context.
            var Vorher = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new CUIThread());
            // The shown rows: four days, three once one is deleted and the page has loaded again.
            int Tage() => AuftragEingabeTests.Alle<ListView>(Seite).Select(l => l.ItemsSource?.Cast<object>().Count() ?? 0).Sum();
            try
            {
                ((IPageController)Seite).SendAppearing();
                Assert.True(PlatformServices.RunUntil(() => Tage() == 4, TimeSpan.FromSeconds(30)));
                // Only one ListView is expected to have its ItemsSource set, and it is the one
                // that holds the rows.
                var Liste = AuftragEingabeTests.Alle<ListView>(Seite).Single(l => l.ItemsSource != null);
                // Choosing the first day is what makes the visible trash image appear, and the
                // test expects exactly one.
                Seite.Execute(Liste.ItemsSource.Cast<WetterItem>().First());
                Image Loeschen = AuftragEingabeTests.Alle<Image>(Seite).Single(b => b.IsVisible && (b.Source as FileImageSource)?.File == "trash.png");
                // The tap is sent to each of the image's tap recognizers, as a finger would.
                foreach (var Tap in Loeschen.GestureRecognizers.OfType<TapGestureRecognizer>())
                    Tap.SendTapped(Loeschen);
                // The count drops to 3 only after the delete has finished and the page has loaded
                // again through the queued continuations.
                Assert.True(PlatformServices.RunUntil(() => Tage() == 3, TimeSpan.FromSeconds(30)));

                // Only the first row lost a day: 2 − 1 = 1, and the second row still has 2.
                Assert.Equal(new[] { 1, 2 }, Btb.m_XmlWetterArray.GetList().Select(z => z.m_XmlItemArray.GetList().Count));
            }
            finally
            {
                // This runs even when an assert fails, so the alert handler does not stay
                // subscribed for the next test in the collection.
                SynchronizationContext.SetSynchronizationContext(Vorher);
                MessagingCenter.Unsubscribe<Page, AlertArguments>(Empfaenger, Page.AlertSignalName);
            }
        }
    }
}
