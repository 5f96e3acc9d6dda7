/*
 * Shows a mobile order document as a start page of flat buttons and text, and lets the site
 * foreman open or create work documentations for it. LadeDaten_CanBlock fills the view's shared
 * state: on its first call it opens the order's forms and works out who the user is among the
 * staff, and on every call it reloads and sorts the list of work documentations. AddMainContent
 * reads that state together with the order data to decide which warnings, status lines and buttons
 * appear. Starting a documentation goes through
 * OnNeuesBautagebuch_MitCheckAufAuszufuellendeFormulare. That method either opens a forms page
 * first or calls OnNeuesBautagebuch directly, which builds, saves and then opens the new document.
 */
using LibAuftrag.Base;
using LibAuftrag.MobilFormular;
using LibAuftrag.Pages;
using LibAuftrag.Wetter;
using LibAuftrag.XMLElement;
using SysaLin;
using PelbeRen.BstPlaner.XMLElement;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Text;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    /// <summary>
    /// Start-page view for one CMFAuftragDoc; button actions mostly push a detail page with
    /// StartNewPage.
    /// </summary>
    internal class CMFAuftragView : CJobBasedViewBaseWithStartButtons
    {
        /// <summary>
        /// The order shown by this view, kept separately from the base class so its order-specific
        /// data can be reached.
        /// </summary>
        internal CMFAuftragDoc m_MFAuftrag;

        /// <summary>
        /// Work documentations of this order, reloaded and sorted by date on every
        /// LadeDaten_CanBlock call.
        /// </summary>
        private List<CBautagebuchListViewItemFile> m_Bautagebuecher = new List<CBautagebuchListViewItemFile>();
        /// <summary>
        /// Forms of the order that opened successfully, filled once on the first load and later
        /// checked against the work documentations.
        /// </summary>
        private List<CPDFMobilFormularDoc> m_Formulare = new List<CPDFMobilFormularDoc>();

        /// <summary>
        /// Shown at the top of the page when the order document reports it was changed after the
        /// last read.
        /// </summary>
        internal const string m_WarnungNachtraeglichGeaendert = "Auftrag wurde nach dem letzten Öffnen erneut übertragen.\nEvtl. wurden wichtige Daten geändert.";

        /// <summary>
        /// Pairs of caption and text for the personnel page, built by InitPersonal; an empty list
        /// hides the Personal button.
        /// </summary>
        internal List<(string, string)> m_TextPersonal = new List<(string, string)>();

        /// <summary>
        /// Set by InitPersonal; it gates creating work documentations through
        /// KannBautagebuecherAnlegen.
        /// </summary>
        internal bool m_bBinVorarbeiter = false;
        internal bool m_bBinBauleiter = false;

        /// <summary>
        /// The bottom toolbar is switched off, and the document is also kept typed as
        /// CMFAuftragDoc.
        /// </summary>
        public CMFAuftragView(CMFAuftragDoc _Doc) : base(_Doc)
        {
            m_bAlwaysShowToolbarUnten = false;
            m_MFAuftrag = _Doc;
        }

        /// <summary>
        /// Keeps the documentations whose creation time falls on today's calendar day (year, month
        /// and day all equal), in the order of m_Bautagebuecher; entries without a creation time
        /// are skipped.
        /// </summary>
        private List<CBautagebuchListViewItemFile> GetBautagebuecherVonHeute()
        {
            DateTime now = DateTime.Now;
            List<CBautagebuchListViewItemFile> Liste = new List<CBautagebuchListViewItemFile>();
            foreach (CBautagebuchListViewItemFile Btb in m_Bautagebuecher)
            {
                DateTime? LetzteAenderungen = Btb.GetErstellungsDateTime();
                if (LetzteAenderungen != null)
                {
                    if (LetzteAenderungen.Value.Year == now.Year)
                    {
                        if (LetzteAenderungen.Value.Month == now.Month)
                        {
                            if (LetzteAenderungen.Value.Day == now.Day)
                            {
                                Liste.Add(Btb);
                            }
                        }
                    }
                }
            }
            return Liste;
        }

        /// <summary>
        /// Adds a button showing the site address text; tapping it runs the address's show action
        /// if one exists, and nothing is added when the address has no data.
        /// </summary>
        public void AddBstAdresse(PageWithStartButtonsStacklayoutHelper StartButtonsHelper)
        {
            if (!m_MFAuftrag.m_Data.m_BstAdresse.HabeDaten())
            {
                return;
            }
            StartButtonsHelper.AddFlatStartButton(
               m_MFAuftrag.m_Data.m_BstAdresse.GetAnschrift(),
               () =>
               {
                   m_MFAuftrag.m_Data.m_BstAdresse.GetShowAdress()?.DoAction();
               },
               CAuftragImageSourceFromName.m_ImgSrc_BaustellenAdresse_Blue
            );
        }

        /// <summary>
        /// Adds up to three buttons, one each for material, subcontractor and machine demand, each
        /// only when the order's services contain that kind of item; each handler receives this
        /// view.
        /// </summary>
        public void AddStartbuttonsAuftragInfoMatFremdMaschBedarf(PageWithStartButtonsStacklayoutHelper StartButtonsHelper)
        {
            if (m_MFAuftrag.m_Data.m_Leistungen.HabeMaterial())
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Materialbedarf",
                   () =>
                   {
                       m_MFAuftrag.m_Data.m_Leistungen.OnZeigeMaterialbedarf(this);
                   },
                   CAuftragImageSourceFromName.m_ImgSrc_Materialbedarf_Blue
                );
            }
            if (m_MFAuftrag.m_Data.m_Leistungen.HabeFremd())
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Fremdleisterbedarf",
                   () =>
                   {
                       m_MFAuftrag.m_Data.m_Leistungen.OnZeigeFremdleisterbedarf(this);
                   },
                   CAuftragImageSourceFromName.m_ImgSrc_Fremdleisterbedarf_Blue
                );
            }
            if (m_MFAuftrag.m_Data.m_Leistungen.HabeMaschinen())
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Maschinenbedarf",
                   () =>
                   {
                       m_MFAuftrag.m_Data.m_Leistungen.OnZeigeMaschinenbedarf(this);
                   },
                   CAuftragImageSourceFromName.m_ImgSrc_Maschinenbedarf_Blue
                );
            }
        }

        /// <summary>
        /// Uses the planner's foreman when the order came through the site planner, otherwise the
        /// foreman from the order's own personnel data.
        /// </summary>
        private string GetNameVorarbeiter()
        {
            if (m_MFAuftrag.m_ViaBstPlaner != null)
            {
                return m_MFAuftrag.m_ViaBstPlaner.GetNameVorarbeiter();
            }
            return m_MFAuftrag.m_Data.m_Personal.m_XmlVorarbeiter.GetName();
        }

        /// <summary>
        /// Builds the comma-separated staff list; with a planner link only resources of type 1 or 2
        /// are listed, and a name equal to the current user becomes 'ich'.
        /// </summary>
        protected virtual string GetPersonal()
        {
            string Nutzer = CZugangsrechtAuftrag.m_Nutzer;
            bool bEnthalten;
            if (m_MFAuftrag.m_ViaBstPlaner != null)
            {
                StringBuilder SB = new StringBuilder();
                for (int I = 0; I < m_MFAuftrag.m_ViaBstPlaner.m_XmlPlanerResourceListe.GetList().Count; I++)
                {
                    XmlElementBstPlanerResource Resource = m_MFAuftrag.m_ViaBstPlaner.m_XmlPlanerResourceListe.GetList()[I];
                    if (Resource.m_XmlTyp.Value == 1 || Resource.m_XmlTyp.Value == 2)
                    {
                        // The separator goes in only before the second and later names, so "A, B"
                        // carries no leading comma.
                        if (SB.Length > 0)
                        {
                            SB.Append(", ");
                        }

                        string Name = Resource.GetMitarbeiterAngestelltenName();
                        // CompareTo is a case-sensitive culture comparison, unlike the
                        // case-insensitive check InitPersonal uses for the foreman.
                        if (Name.CompareTo(Nutzer) == 0)
                        {
                            Name = "'ich'";
                        }
                        SB.Append(Name);
                    }
                }
                return SB.ToString();
            }
            // Without a planner link the order's own personnel list builds the text; the out flag
            // telling whether the user is contained is not used here.
            return m_MFAuftrag.m_Data.m_Personal.m_XmlPersonal.GetListenText(Nutzer, out bEnthalten);
        }

        /// <summary>
        /// Resets both role flags and rebuilds m_TextPersonal from the current user, foreman, staff
        /// and site manager.
        /// </summary>
        private void InitPersonal()
        {
            m_bBinVorarbeiter = false;
            m_bBinBauleiter = false;

            m_TextPersonal.Clear();
            // The roles can only be decided on the web server connection type, so otherwise the
            // user is treated as foreman and only a notice entry is added.
            if (!CZugangsdaten.IstVerbindungsTypWebServer)
            {
                m_bBinVorarbeiter = true;
                m_TextPersonal.Add(("Achtung", "'Ich' bin Bauleiter/Vorarbeiter oder Mitarbeiter kann nur bei Verbindungstyp 'MF WebServer' entschieden werden."));
                return;
            }

            string Nutzer = CZugangsrechtAuftrag.m_Nutzer;

            string TextVorarbeiter = GetNameVorarbeiter();
            // Case-insensitive name match, so "Meier" and "meier" both make the user the foreman.
            m_bBinVorarbeiter = CCompare.CompareNoCase(TextVorarbeiter, Nutzer) == 0;
            if (m_bBinVorarbeiter)
            {
                TextVorarbeiter = "'ich'";
            }

            string TextPersonal = GetPersonal();
            // An empty staff text is shown as "k.A." rather than as a blank entry.
            if (string.IsNullOrEmpty(TextPersonal))
            {
                TextPersonal = "k.A.";
            }

            // The list text call also sets m_bBinBauleiter through its out parameter.
            string TextBauleiter = m_MFAuftrag.m_Data.m_Personal.m_XmlBauleiter.GetListenText(Nutzer, out m_bBinBauleiter);
            if (string.IsNullOrEmpty(TextBauleiter))
            {
                TextBauleiter = "k.A.";
            }

            m_TextPersonal.Add(("Bauleiter", TextBauleiter));
            m_TextPersonal.Add(("Vorarbeiter", TextVorarbeiter));
            m_TextPersonal.Add(("Mitarbeiter", TextPersonal));
            m_TextPersonal.Add(("Hinweis", "Nur der Vorarbeiter darf Arbeitsdokumentationen verwalten."));
        }

        /// <summary>
        /// Creating work documentations needs both the foreman role and an order status value of 0.
        /// </summary>
        protected virtual bool KannBautagebuecherAnlegen()
        {
            if (!m_bBinVorarbeiter)
            {
                return false;
            }
            return m_MFAuftrag.m_Data.m_XmlAuftragDatum.m_XmlAuftragStatus.Value == 0;
        }

        /// <summary>
        /// Builds the page from top to bottom: warnings, status, address, change history, work
        /// documentation, then buttons for notes, contacts, services, demand, pictures, PDFs and
        /// personnel.
        /// </summary>
        protected override void AddMainContent(bool bIsHoriz, StackLayout Parent)
        {
            PageWithStartButtonsStacklayoutHelper StartButtonsHelper = new PageWithStartButtonsStacklayoutHelper(Parent);

            // Derzeit fehlt die Einstellung, sonst kann im Zettel auch alle stundenarten ausgewaehlt werden!
            CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe.m_Value = CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bAlleStundenArten.m_Value;
            // When extended input is enabled, every hour-type input switch of the time sheet is
            // turned on as well.
            if (CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe.m_Value)
            {
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_ZWG.m_Value = true;
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_Urlaub.m_Value = true;
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_Krank.m_Value = true;
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_Feiertag.m_Value = true;
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_UBGAFG.m_Value = true;
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_SKUG.m_Value = true;
                CZugangsrecht.Current.ZugangsInformation_StdZettel.m_PropErweiterteEingabe_EingabeStundenart_Praemie.m_Value = true;
            }

            // After a re-transfer the warning and the change history text are shown inline, and
            // the separate "Änderungen" button further down is then left out.
            if (m_MFAuftrag.m_bModifiedAfterLastRead)
            {
                StartButtonsHelper.AddStartTextBold("Achtung");
                StartButtonsHelper.AddStartTextNormal(m_WarnungNachtraeglichGeaendert);
                StartButtonsHelper.AddStartAbstand();

                string Aenderungen = m_MFAuftrag.m_Data.m_XmlAenderungsHistorie.GetText();
                if (Aenderungen.Length > 0)
                {
                    StartButtonsHelper.AddStartTextNormal(Aenderungen);
                    StartButtonsHelper.AddStartAbstand();
                }
            }

            // The status block appears for any non-zero status, or when a reason text exists even
            // though the status is 0.
            if (m_MFAuftrag.m_Data.m_XmlAuftragDatum.m_XmlAuftragStatus.Value != 0
                || !string.IsNullOrEmpty(m_MFAuftrag.m_Data.m_XmlAuftragDatum.m_XmlAuftragStatusGrund.Value))
            {
                StartButtonsHelper.AddStartTextNormal("Status: " + m_MFAuftrag.m_Data.m_XmlAuftragDatum.GetAuftragStatusAsText());
                if (m_MFAuftrag.m_Data.m_XmlAuftragDatum.m_XmlAuftragStatusGrund.Value.Length > 0)
                {
                    StartButtonsHelper.AddStartTextNormal("Grund: " + m_MFAuftrag.m_Data.m_XmlAuftragDatum.m_XmlAuftragStatusGrund.Value);
                }
                StartButtonsHelper.AddStartAbstand();
            }

            AddBstAdresse(StartButtonsHelper);
            StartButtonsHelper.AddStartAbstand();

            // The history button appears only when history entries exist and they were not already
            // shown inline above.
            if (!m_MFAuftrag.m_bModifiedAfterLastRead && m_MFAuftrag.m_Data.m_XmlAenderungsHistorie.GetList().Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Änderungen",
                   OnZeigeAenderungen,
                   CAuftragImageSourceFromName.m_ImgSrc_Notizen_Blue
                );
            }

            if (KannBautagebuecherAnlegen())
            {
                List<CBautagebuchListViewItemFile> DocsHeute = GetBautagebuecherVonHeute();

                string TextNeuesBautagebuch;
                Action ActNeuesBautagebuch;
                ImageSource ImgSrcBautagebuch;

                // If a documentation from today exists, the button continues the first of today's
                // entries in the sorted list instead of starting a new one.
                if (DocsHeute.Count > 0)
                {
                    TextNeuesBautagebuch = "Arbeitsdoku fortsetzen";
                    ActNeuesBautagebuch = () =>
                    {
                        CBautagebuchDoc.OpenBautagebuch(this, m_MFAuftrag, DocsHeute[0]);
                    };
                    ImgSrcBautagebuch = CAuftragImageSourceFromName.m_ImgSrc_ArbeitsDoku_Blue;
                }
                else
                {
                    TextNeuesBautagebuch = "Arbeitsdoku starten";
                    ActNeuesBautagebuch = OnNeuesBautagebuch_MitCheckAufAuszufuellendeFormulare;
                    ImgSrcBautagebuch = CAuftragImageSourceFromName.m_ImgSrc_ArbeitsDoku_Blue;
                }

                CFlatStartButtonAction ActAtl = null;
                // The secondary "open old" action appears only when more documentations exist than
                // today's button already covers: with none from today one is enough, with one from
                // today two are needed (for example, a count of 1 that is today's gives no old
                // button).
                int NeueDoks = DocsHeute.Count == 0 ? 1 : 2;
                if (m_Bautagebuecher.Count >= NeueDoks)
                {
                    ActAtl = new CFlatStartButtonAction(
                       CAuftragImageSourceFromName.m_ImgSrc_Btb_AlteOeffnen_Blue,
                       OnBautagebuecher);
                }

                StartButtonsHelper.AddFlatStartButton(
                   TextNeuesBautagebuch,
                   ActNeuesBautagebuch,
                   ImgSrcBautagebuch,
                   ActAtl
                );
            }

            // Notes are the order's own notes plus, if enabled and non-empty, the planner note
            // with CRLF turned into LF.
            List<string> Notizen = new List<string>();

            Notizen.AddRange(m_MFAuftrag.m_Data.m_XmlNotizen.GetList());

            if (m_MFAuftrag.m_ViaBstPlaner != null)
            {
                if (CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeigePlanerNotiz)
                {
                    if (!string.IsNullOrEmpty(m_MFAuftrag.m_ViaBstPlaner.m_XmlPlanerNotiz.Value))
                    {
                        Notizen.Add(m_MFAuftrag.m_ViaBstPlaner.m_XmlPlanerNotiz.Value.Replace("\r\n", "\n"));
                    }
                }
            }

            // The lambda captures this Notizen list, so the notes page shows the list as it was
            // when the page was built.
            if (Notizen.Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Notizen",
                   () =>
                   {
                       OnZeigeNotizen(Notizen);
                   },
                   CAuftragImageSourceFromName.m_ImgSrc_Notizen_Blue
                );
            }
            if (m_MFAuftrag.m_Data.m_TelNrArray.GetList().Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Ansprechpartner",
                   OnZeigeAnsprechpartner,
                   CAuftragImageSourceFromName.m_ImgSrc_Ansprechpartner_Blue
                );
            }
            if (m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList().Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                  "auszuführende Arbeiten",
                   OnZeigeLeistungen,
                  CAuftragImageSourceFromName.m_ImgSrc_AuszufuehrendeArbeiten_Blue
                );
            }

            AddStartbuttonsAuftragInfoMatFremdMaschBedarf(StartButtonsHelper);

            if (m_MFAuftrag.m_Data.m_PictArray.GetList().Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Bilder",
                   OnZeigeBilder,
                   CAuftragImageSourceFromName.m_ImgSrc_Bilder_Blue
                );
            }
            if (m_MFAuftrag.m_Data.m_XmlPDF.GetList().Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                   "PDF",
                   OnZeigePDF,
                   CAuftragImageSourceFromName.m_ImgSrc_Pdf_Blue
                );
            }
            // m_TextPersonal is never empty once InitPersonal has run, since both of its paths add
            // at least one entry.
            if (m_TextPersonal.Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(
                   "Personal",
                   OnZeigePersonal,
                   CAuftragImageSourceFromName.m_ImgSrc_Btb_Personal_Blue
                );
            }
        }

        /// <summary>
        /// Makes the forms and personnel setup run only once, even though the load method itself
        /// can run again.
        /// </summary>
        private bool bFirstCall_LadeDaten_CanBlock = true;

        protected override void LadeDaten_CanBlock()
        {
            if (bFirstCall_LadeDaten_CanBlock)
            {
                bFirstCall_LadeDaten_CanBlock = false;
                // The base class loads first; the forms are then opened one by one, and any that
                // fail to open are skipped silently.
                base.LadeDaten_CanBlock();

                foreach (XmlElementFormular XmlFormular in m_MFAuftrag.m_Data.m_XmlFormulare.GetList())
                {
                    CPDFMobilFormularDoc CPDFFormular = new CPDFMobilFormularDoc(XmlFormular);
                    if (CSuccessResult.Success(CPDFFormular.OnOpenDocumentNow()))
                    {
                        m_Formulare.Add(CPDFFormular);
                    }
                }

                InitPersonal();
            }

            // Clearing before AddList avoids duplicate entries when loading is repeated.
            m_Bautagebuecher.Clear();
            new PageBautagebuecher(m_MFAuftrag).AddList(m_Bautagebuecher);
            // The sort by CompareDatum fixes the order that today's lookup and the "last
            // documentation" in OnNeuesBautagebuch rely on.
            m_Bautagebuecher.Sort((CBautagebuchListViewItemFile lhs, CBautagebuchListViewItemFile rhs) =>
            {
                return lhs.CompareDatum(rhs);
            });
        }

        /// <summary>
        /// Opens the full list of work documentations of this order.
        /// </summary>
        private void OnBautagebuecher()
        {
            StartNewPage(new PageBautagebuecher(m_MFAuftrag), true);
        }

        private void OnZeigeNotizen(List<string> Notizen)
        {
            StartNewPage(new PageNotizen(Notizen), true);
        }

        private void OnZeigeAnsprechpartner()
        {
            StartNewPage(new PageTelefonnummern(m_MFAuftrag), true);
        }

        private void OnZeigePDF()
        {
            StartNewPage(new PagePDF(m_MFAuftrag), true);
        }

        private void OnZeigeBilder()
        {
            StartNewPage(new PageBilder(m_MFAuftrag), true);
        }

        /// <summary>
        /// Shows the services through a static helper, with null as its third argument.
        /// </summary>
        private void OnZeigeLeistungen()
        {
            PageLeistungen.OnZeigeLeistungen(this, m_MFAuftrag, null);
        }

        /// <summary>
        /// Selects the loaded forms that report, given the existing work documentations, that they
        /// still need to be filled in.
        /// </summary>
        private List<CPDFMobilFormularDoc> GetAuszufuellendeFormulare()
        {
            List<CPDFMobilFormularDoc> Formulare = new List<CPDFMobilFormularDoc>();
            foreach (CPDFMobilFormularDoc Formular in m_Formulare)
            {
                if (Formular.m_Formular.IstAuszufuellen(m_Bautagebuecher))
                {
                    Formulare.Add(Formular);
                }
            }
            return Formulare;
        }

        /// <summary>
        /// Creates a new documentation for this order that takes over the current foreman; its file
        /// name is the order's base name, an underscore and an 18-digit local timestamp down to the
        /// ten-thousandth of a second, so names created quickly one after another stay different.
        /// </summary>
        private CBautagebuchDoc CreateNewBautagebuchDoc()
        {
            CBautagebuchDoc NeuesBautagebuch = new CBautagebuchDoc(m_MFAuftrag);
            NeuesBautagebuch.UebernehmeAktuellenVorarbeiter();

            string BasisName = m_MFAuftrag.GetBasisnameFuerBautagebuch(m_MFAuftrag.m_Filename);
            NeuesBautagebuch.m_Filename = string.Format("{0}_{1:yyyyMMddHHmmssffff}.{2}", BasisName, DateTime.Now, NeuesBautagebuch.GetProjektFilesExtension());

            return NeuesBautagebuch;
        }

        /// <summary>
        /// If forms need filling, a page opens with a pre-made documentation and those forms and
        /// later returns through OnNeuesBautagebuch; otherwise that method runs at once with null.
        /// </summary>
        private void OnNeuesBautagebuch_MitCheckAufAuszufuellendeFormulare()
        {
            List<CPDFMobilFormularDoc> AuszufuellendeFormulare = GetAuszufuellendeFormulare();
            if (AuszufuellendeFormulare.Count > 0)
            {
                StartNewPage(new PageFormulareAusfuellen(
                    CreateNewBautagebuchDoc(),
                     this,
                    AuszufuellendeFormulare
                    ),
                    true
                );
            }
            else
            {
                OnNeuesBautagebuch(null);
            }
        }

        /// <summary>
        /// Declared async void, so callers get no completion or exceptions back; a null argument
        /// means no forms page took part and a fresh documentation is made here.
        /// </summary>
        internal async void OnNeuesBautagebuch(PageFormulareAusfuellen Formulare)
        {
            // Only this check asks the user to confirm; answering "Nein" ends the method before
            // anything is created or saved.
            if (GetBautagebuecherVonHeute().Count > 0)
            {
                bool bRet = await DisplayAlert("Achtung", "Es gibt bereits ein Bautagebuch von heute.\nWirklich erneut eines anlegen?", "Ja", "Nein");
                if (!bRet)
                {
                    return;
                }
            }

            // With a forms page the documentation it already created is reused, so its file name
            // and foreman stay the same.
            CBautagebuchDoc NeuesBautagebuch = Formulare == null ? CreateNewBautagebuchDoc() : Formulare.m_Bautagebuch;

            if (m_Bautagebuecher.Count > 0)
            {
                CBautagebuchDoc LetztesBautagebuch = new CBautagebuchDoc();
                // The last entry of the sorted list serves as the source for the done flags of the
                // previous documentation.
                CBautagebuchListViewItemFile DateiZumOeffnen = m_Bautagebuecher[m_Bautagebuecher.Count - 1];
                if (CSuccessResult.Success(LetztesBautagebuch.OnOpenDocumentNow(DateiZumOeffnen.m_FileName)))
                {
                    foreach (XmlElementLeistungsKurztext XmlLeistungVorher in LetztesBautagebuch.m_LeistungsKurztexteArray.GetList())
                    {
                        if (XmlLeistungVorher.m_XmlLeistungErledigt.Value)
                        {
                            // Services are matched by GUID; a service that no longer exists in the
                            // new documentation is skipped.
                            XmlElementLeistungsKurztext XmlLeistungJetzt = NeuesBautagebuch.GetKurztext(XmlLeistungVorher.m_XmlLeistungGuid.Value);
                            if (XmlLeistungJetzt != null)
                            {
                                XmlLeistungJetzt.m_XmlLeistungErledigt.Value = true;
                            }
                        }
                    }
                }
                else
                {
                    // This alert is not awaited, so the new documentation is still saved and
                    // opened without the copied flags.
                    DisplayAlert("Achtung", "Übernahme des Erleding-Zustandes der Leistungen gescheitert.", "OK");
                }
            }

            if (Formulare != null)
            {
                // Each filled form is attached under its file name together with its entered
                // items.
                foreach (CPDFMobilFormularDoc Formular in Formulare.m_AuszufuellendeFormulare)
                {
                    NeuesBautagebuch.m_Formulare.GetList().Add(new CPDFAuftragsDokuFormular(Formular.m_Formular.m_XmlFName.Value, Formular.m_FormularItemArray));
                }
            }

            // Saving comes before opening because OpenBautagebuch gets only the file name; if
            // saving fails, an error message is shown and nothing is opened.
            CSuccessResult Result = NeuesBautagebuch.OnSaveDocumentNow(NeuesBautagebuch.m_Filename);
            if (!CSuccessResult.Success(Result))
            {
                CSuccessResult.ShowFehlermeldung(Result, this);
                return;
            }

            CBautagebuchDoc.OpenBautagebuch(this, m_MFAuftrag, NeuesBautagebuch.m_Filename);
        }

        /// <summary>
        /// The work documentation overview, weather and reminder menu entries are added only on the
        /// web server connection type.
        /// </summary>
        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();

            if (CZugangsdaten.IstVerbindungsTypWebServer)
            {
                AddMenuButton("ArbeitsDokus", OnZeigeArbeitsDokus, false);
                AddMenuButton("Wetter", OnWetter, false);
                GetErinnerungErstellenDaten().AddMenueEintraege(this);
            }
        }

        private async void OnWetter()
        {
            StartNewPage(new PageWetterFuerAuftrag(m_MFAuftrag), true);
        }

        /// <summary>
        /// Change mode adds no menu entries for this view.
        /// </summary>
        protected override void AddMenueEintraege_Aenderungsmodus()
        {

        }

        private void OnZeigePersonal()
        {
            StartNewPage(new PageShowPersonal(this), true);
        }

        /// <summary>
        /// Builds reminder data with its timestamp hidden, whose text names the order file without
        /// its extension and whose only document is the order file.
        /// </summary>
        public CErinnerungErstellenDaten GetErinnerungErstellenDaten()
        {
            CErinnerungErstellenDaten ErstellenDaten = new CErinnerungErstellenDaten_ViaSysaLin(this)
            {
                m_bShowZeitstempel = false
            };
            string basename = CFileHelper.GetFilenameWithoutExtension(m_MFAuftrag.m_Filename);
            ErstellenDaten.m_Text = string.Format("wegen Auftrag {0}", basename);
            ErstellenDaten.m_Dokumente.Add(m_MFAuftrag.m_Filename);
            return ErstellenDaten;
        }

        /// <summary>
        /// The history page gets the history as a single text, the same text that AddMainContent
        /// shows inline after a re-transfer.
        /// </summary>
        private void OnZeigeAenderungen()
        {
            StartNewPage(new PageAenderungsHistorie(m_MFAuftrag.m_Data.m_XmlAenderungsHistorie.GetText()), true);
        }

        /// <summary>
        /// Passes the list loaded by the last LadeDaten_CanBlock call, so the page sees the current
        /// sorted contents.
        /// </summary>
        private void OnZeigeArbeitsDokus()
        {
            StartNewPage(new PageZeigeArbeitsDokus(m_Bautagebuecher, m_MFAuftrag), true);
        }
    }
}
