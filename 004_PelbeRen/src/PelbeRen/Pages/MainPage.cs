/*
 * Start page of the app: it builds the start buttons, the menu and the data-status text, and opens
 * the follow-up pages. The constructor publishes the instance in Current and registers the extra
 * program-information tabs once, and AddContent hands the optional start data to BehandleStart a
 * single time. AddStartViews first checks that access data and access rights are initialised. If
 * either is not, the page shows only a notice and one button to fix it; otherwise it adds a button
 * for each module the user may access. Update and connection handling differ between the web
 * server and mobile converter connection types.
 */
using ObbeNex;
using System;
using System.Collections.Generic;
using System.Reflection;
using WebServerBase.Base;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using SysaLin;
using PelbeRen.Dokument.Base;
using PelbeRen.Dokument.DocView;
using PelbeRen.ZeitmgmtStdZettel;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Data;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.Termine.Base;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Konfiguration;
using PelbeRen.DocView;
using Xamarin.Essentials;
using Xamarin.Forms;
using ObbeNex.Pages;
using PelbeRen.ZeitmgmtZeitliste.DocView;
using PlattformSpecific.NotificationImpl;
using FenveLio.MobilMini.Datenaktualisierung;
using FenveLio.SpecialFeatures;

namespace PelbeRen.Pages
{
    public class MainPage : PageWithStartButtons
    {
        #region Startbutton-Icons

        private const string m_ImageTermin = "planer.png";
        private const string m_ImageFotoDoku = "fotodoku.png";
        private const string m_ImageDokumente = "dokumente.png";
        private const string m_ImageKontakte = "kontakte.png";
        private const string m_ImageProjekte = "projekte.png";
        private const string m_ImageWartungen = "wartungen.png";
        private const string m_ImageObjekte = "objekte.png";
        private const string m_ImageKunden = "kunden.png";
        private const string m_ImagePosten = "posten.png";
        private const string m_ImageMaterial = "material.png";
        private const string m_ImageProspekte = "prospekte.png";
        private const string m_ImageInterneMails = "imail.png";
        private const string m_ImageAnrufeBuero = "buero.png";
        private const string m_ImageAnrufeHandy = "handy.png";
        private const string m_ImageBstPlaner = "baustellenplaner.png";
        private const string m_ImageAbwesenheiten = "abwesenheitenplaner.png";
        private const string m_ImageZeiterfassung = "zeiterfassung.png";
        private const string m_ImageStdZettel = "stundenzettel.png";
        private const string m_ImageStdZettelGes = "stundenzettel_gesamt.png";
        private const string m_ImageZeitliste = "zeitliste.png";
        private const string m_ImageNotSync = "warnung.png";
        private const string m_ImageSync = "aktualisieren.png";

        #endregion

        /// <summary>
        /// Start data passed in by the creator; the first AddContent call uses it and then clears
        /// it.
        /// </summary>
        private CStartApplicationWithData m_StartData;
        /// <summary>
        /// Holds the most recently constructed instance.
        /// </summary>
        public static MainPage Current;

        public MainPage(CStartApplicationWithData _StartData)
        {
            Current = this;
            m_StartData = _StartData;
            m_ToolbarOben.m_bHasMenuOption = true;
            // The guard keeps the tab callback from being registered again when another MainPage
            // is created.
            if (!PageProgrammInformation.HasRegisteredAddTabsFct())
                PageProgrammInformation.RegisterAddTabsFct(AddPageProgrammInformationTabs);
        }
	/// <summary>
	/// Builds the embedded resource name by prefixing the icon id; for example, "planer.png"
	/// becomes "MFMobil.Images.planer.png".
	/// </summary>
	public override string GetResName(string IconID)
	{
		return "MFMobil.Images." + IconID;
	}
	/// <summary>
	/// Uses the runtime type, so a subclass would resolve resources from its own assembly.
	/// </summary>
	public override Assembly GetResAssembly()
	{
		return GetType().GetTypeInfo().Assembly;
	}






        /// <summary>
        /// Callback for PageProgrammInformation that adds the main tab first, then the data-status
        /// tab and then the rights tab.
        /// </summary>
        private void AddPageProgrammInformationTabs(PageProgrammInformation Parent, List<CTabHeaderCtrlItem> Tabs)
        {
            Parent.AddTabMain(Tabs);
            Tabs.Add(new PageProgrammInformationTab_ShowDatenstand(Parent));
            Tabs.Add(new PageProgrammInformationTab_ShowRechte(Parent));
        }

        /// <summary>
        /// Returns null for a null name, so callers can pass an optional icon; otherwise the lookup
        /// goes to the shared image source provider.
        /// </summary>
        static public ImageSource GetMFMobilImage(string strImg)
        {
            if (strImg == null) return null;
            return SysaLin.GetMFMobilImageSourceFromName.Current.GetImageSource(strImg);

        }

        /// <summary>
        /// Adds a start button only if the info reports an access right; the button opens the
        /// document with this page as parent.
        /// </summary>
        private void AddPrgButton(SysaLin.IMobilStartButtonInfo Info, string IconID)
        {
            if (!Info.HabeZugangsrecht()) return;
            m_StartbuttonsHelper.AddFlatStartButton(Info.GetTitle(), () => Info.OpenDocument(this), GetMFMobilImage(IconID));
        }

        /// <summary>
        /// Shown only when the user has document access beyond contacts; the button opens the
        /// document type selection.
        /// </summary>
        private void AddPrgButton_Dokumente()
        {
            if (!CZugangsrecht.Current.ZugangsInformation_Dokument.m_HabeZugangAusserKontakte) return;

            m_StartbuttonsHelper.AddFlatStartButton("Dokumente", () => StartNewPage(new CViewDokumentenTypWahl()), GetMFMobilImage(m_ImageDokumente));
        }


        /// <summary>
        /// Start handling runs after the base content has been added. Clearing m_StartData makes
        /// any later AddContent call skip BehandleStart, and the null-conditional call lets a page
        /// created without start data simply build its content.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            base.AddContent(bIsHoriz, Parent);
            m_StartData?.BehandleStart(this);
            m_StartData = null;
        }

        public override int GetSeparatorHeight()
        {
            return 10;
        }

        public override int GetButtonListSpacing()
        {
            return 4;
        }

        public override void InitMargin(View vw)
        {
            vw.Margin = new Thickness(0, 0, 0, 0);
        }

        protected override void AddStartViews()
        {
            // Background jobs are brought up to date each time the start views are built, before
            // any access check.
            CSpecialFeaturesBase.UpdateBackgroundJobs();
            // Without initialised access data, the page shows only the error text and a configure
            // button and stops here.
            CSuccessResult result = CZugangsdaten.IstInitialisiert();
            if (!CSuccessResult.Success(result))
            {
                AddStartTextBold("Achtung");
                AddStartTextNormal(CSuccessResult.GetFehlermeldung(result));
                AddStartTextNormal("Konfiguration über das Menü / Zugangsdaten");
                AddStartAbstand();
                m_StartbuttonsHelper.AddFlatStartButton_JetztKonfigurieren(OnZugangsdaten);
                return;
            }
            // Access data exist but rights are not initialised. The page offers an update and
            // shows which data server is configured, then stops without any module buttons.
            result = CZugangsrecht.IstInitialisiert();
            if (!CSuccessResult.Success(result))
            {
                AddStartTextBold("Achtung");
                AddStartTextNormal(CSuccessResult.GetFehlermeldung(result));
                AddStartTextNormal("Aktualisierung über das Menü / Jetzt Aktualisieren");
                AddStartAbstand();
                m_StartbuttonsHelper.AddFlatStartButton_JetztAktualisieren(OnAktualisieren);
                AddStartAbstand();
                AddStartTextNormal("Aktueller Datenserver: " + CVerbindungsTypItem.GetAsText(CZugangsdaten.Current.m_VerbindungsTyp));
                AddStartTextNormal("Änderung über das Menü / Zugangsdaten");
                return;
            }
            CMainPageVersionskonfliktHelper.AddButtonMainPage(this, m_StartbuttonsHelper, new CAssistentMainPage_Zugangsdaten());

            // A warning button appears only when entries are waiting, and the word depends on the
            // count: 1 gives "1 Element noch nicht synch." and 3 gives "3 Elemente noch nicht
            // synch.".
            int AnzNotSync = CInfoUeberNochNichtSynchronisiert.Current.GetGesamtCount();
            if (AnzNotSync > 0)
            {
                string info = AnzNotSync == 1 ? "Element" : "Elemente";
                string text = string.Format("{0} {1} noch nicht synch.", AnzNotSync, info);
                m_StartbuttonsHelper.AddFlatStartButton(text, () => StartNewPage(new PageInfoUeberNochNichtSynchronisiert()), GetMFMobilImage(m_ImageNotSync));
            }

            // The mobile converter connection gets a sync button on the start page; the web server
            // connection gets its update entries in the menu instead.
            if (CZugangsdaten.IstVerbindungsTypMobilKonverter)
            {
                m_StartbuttonsHelper.AddFlatStartButton("Synchronisieren", OnAktualisieren, GetMFMobilImage(m_ImageSync));
            }


            // Module buttons are added in this order. Each AddPrgButton call skips modules without
            // an access right, and the document type entries are added through their own
            // AddFlatStartPageButton.
            AddPrgButton(CMobilStartButtonInfo_Termine.Current, m_ImageTermin);
            AddPrgButton(CMobilStartButtonInfo_FotoDoku.Current, m_ImageFotoDoku);
            AddPrgButton(new CMobilStartButtonInfo_SimpleOnlyDataDocument<CStdZettelDoc_CreateNew>(), m_ImageZeiterfassung);
            AddPrgButton_Dokumente();
            CDocumentTyp_Knt.This.AddFlatStartPageButton(this, m_ImageKontakte);
            CDocumentTyp_PRJ.This.AddFlatStartPageButton(this, m_ImageProjekte);
            CDocumentTyp_MFW.This.AddFlatStartPageButton(this, m_ImageWartungen);
            CDocumentTyp_MFO.This.AddFlatStartPageButton(this, m_ImageObjekte);
            AddPrgButton(new CMobilStartButtonInfo_Kunden(), m_ImageKunden);
            // Posten and Material share one info class, and each call of the delegate creates a
            // new document.
            AddPrgButton(new CMobilStartButtonInfo_StammdatenDoc("Posten", delegate { return new PelbeRen.Posten.DocView.CPostenDoc(); }), m_ImagePosten);
            AddPrgButton(new CMobilStartButtonInfo_StammdatenDoc("Material", delegate { return  new PelbeRen.Material.DocView.CMaterialDoc(); }), m_ImageMaterial);
            AddPrgButton(new CMobilStartButtonInfo_Prospekte(), m_ImageProspekte);
            AddPrgButton(CMobilStartButtonInfo_InterneMail.Current, m_ImageInterneMails);
            AddPrgButton(new CMobilStartButtonInfo_SimpleOnlyDataDocument<CAnruflisteDoc>(), m_ImageAnrufeBuero);
            // The mobile call monitor button needs both the special feature and main access to
            // customer master data.
            if(SpecialFeatures.CSpecialFeatures.HasAnrufmonitorHandy() && CZugangsrecht.Current.ZugangsInformation_StammdatenKunden.m_MainZugang)
            { 
                m_StartbuttonsHelper.AddFlatStartButton("Anrufe Handy", () => SpecialFeatures.CSpecialFeatures.ShowAnrufmonitorHandy(this), GetMFMobilImage(m_ImageAnrufeHandy));
            }
            AddPrgButton(CMobilStartButtonInfo_BstPlaner.Current, m_ImageBstPlaner);
            AddPrgButton(CMobilStartButtonInfo_Abwesenheiten.Current, m_ImageAbwesenheiten);
            AddPrgButton(CMobilStartButtonInfo_StdZettel.Current, m_ImageStdZettel);
            AddPrgButton(new CMobilStartButtonInfo_SimpleOnlyDataDocument<PelbeRen.ZeitmgmtStdZettelGes.DocView.CStdZettelGesDoc>(), m_ImageStdZettelGes);
            AddPrgButton(new CMobilStartButtonInfo_SimpleOnlyDataDocument<CZeitlisteDoc>(), m_ImageZeitliste);
        }



        #region Menü

        /// <summary>
        /// Update entries are added only for the web server connection; the mobile converter uses
        /// the sync button on the start page.
        /// </summary>
        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            if (CZugangsdaten.IstVerbindungsTypWebServer)
            {
                AddMenuButton("Jetzt Aktualisieren", OnAktualisieren);
                AddMenuButton("Einstellungen Aktualisierung", OnConfigAktualisierung, false);
            }
            AddMenuButton("Zugangsdaten", OnZugangsdaten, false);
            AddMenuButton("Konfiguration", OnKonfiguration, false);
            AddMenuButton("Wetter", OnWetter, false);
        }

        private void OnZugangsdaten()
        {
            StartNewPage(new CAssistentMainPage_Zugangsdaten());
        }

        private void OnKonfiguration()
        {
            StartNewPage(new PageKonfiguration());
        }

        /// <summary>
        /// Location permission is requested before the weather page opens. Any non-empty error text
        /// is shown as a short toast, and the page is then not opened. As an async void handler, it
        /// returns to its caller at the first await.
        /// </summary>
        private async void OnWetter()
        {
            string strPermissionsError = await PlattformSpecific.PermissionHelper.CPermissionHelper.RequestPermissions(new Permissions.BasePlatformPermission[] { new Permissions.LocationWhenInUse() });
            if(!string.IsNullOrEmpty(strPermissionsError))
            {
                CNotificator.DoShowToast(strPermissionsError, ToastNotificatorDuration.Short);
                return;

            }
            StartNewPage(new PageWetterMFMobil());
        }

        public delegate CStammdatenDocumentBase T_CreateDocument();

        private void OnConfigAktualisierung()
        {
            StartNewPage(new PageDatenaktualisierungConfig());
        }


        /// <summary>
        /// Factory passed to the update assistant. It returns the web server update step, or the
        /// mobile mini step for any other connection type.
        /// </summary>
        public CAssistentSchritt_Datenaktualisierung CreateDatenaktualisierung(CAssistentMainPage_Aktualisierung Parent)
        {
            if (CZugangsdaten.IstVerbindungsTypWebServer)
            {
                return new PelbeRen.Assistenten.CAssistentSchritt_Datenaktualisierung_MFMobil(Parent);
            }
            else
            {
                return new PelbeRen.MobilMini.Datenaktualisierung.CAssistentSchritt_Datenaktualisierung_MobilMini(Parent);
            }
        }
        private void OnAktualisieren()
        {
            OnAktualisieren_H(false);
        }

        /// <summary>
        /// bResetAll goes to the update assistant unchanged, and OnAktualisieren always passes
        /// false. Web server connections start the assistant directly; other connection types wrap
        /// it in CConnectMobilKonverter.
        /// </summary>
        private void OnAktualisieren_H(bool bResetAll)
        {
            CAssistentMainPage_Aktualisierung Aktualisierung = new PelbeRen.Datenaktualisierung.CAssistentMainPage_Aktualisierung_MFBase(CreateDatenaktualisierung, bResetAll);
            if (CZugangsdaten.IstVerbindungsTypWebServer)
            {
                StartNewPage(Aktualisierung);
            }
            else
            {
                StartNewPage(new CConnectMobilKonverter(Aktualisierung));
            }
        }

        #endregion

        /// <summary>
        /// Each discard reads a Current property only for what its getter does, so that work
        /// happens in this load step, which may block. The time document cache is updated
        /// afterwards.
        /// </summary>
        protected override void LadeDaten_CanBlock()
        {
            _ = CInfoUeberDatenstand.Current;
            _ = CDatenaktualisierungNetworkConfig.Current;
            _ = CTraceFileProperties.Current;
            _ = CInfoUeberNochNichtSynchronisiert.Current;
            _ = StammdatenIchFilter.Current;
            _ = CStandardMitAngAuswahl.Current;
            _ = CZugangsdaten.Current;
            _ = CZugangsrecht.Current;
            _ = CServerSchnittstelleDaten.Current;
            _ = CKonfiguration.Current;
            PelbeRen.ZeitmgmtBase.DocView.CStammdatenZeitDoc.UpdateCache();
        }

        /// <summary>
        /// Returns null when no connection has succeeded yet. Otherwise it formats the date and a
        /// minute-precise time; for example, a connection at 14:37:52 is stored with hour 14,
        /// minute 37 and seconds 0.
        /// </summary>
        public override string GetDatenstandTime()
        {
            DateTime? dt = CInfoUeberDatenstand.GetLastSuccessfulConnectionTime();
            if (dt == null) return null;
            CAppPropertyDateTimeValue AppProp = new CAppPropertyDateTimeValue();
            AppProp.m_Datum = new T_Datum(dt.Value.Day, dt.Value.Month, dt.Value.Year);
            AppProp.m_Zeit = new T_Zeit(dt.Value.Hour, dt.Value.Minute, 0);
            return AppProp.GetContentString();
        }

        public override string GetPageSubTitle()
        {
            return "Hauptmenü";
        }
        public override bool ZeigeEnergieSparenIcon()
        {
            return true;
        }
        /// <summary>
        /// Returns the explanation for the notifications-off icon, listing the features that need
        /// notifications.
        /// </summary>
        public override string ZeigeNotificationAusgeschaltetIcon()
        {
            return "Keine Benachrichtigungen für Termine, eingehende iMails, Hintergrundaktualisierung, ... möglich.";
        }

    }
}
