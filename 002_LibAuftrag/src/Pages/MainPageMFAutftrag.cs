/*
 * Shows the user's orders either as a list grouped by day or as a month grid with a day-grouped
 * list of the selected range beside or below it. BuildList_CanBlock drives each rebuild: it
 * creates a holiday manager, reloads planner and absence caches around one month and, only while
 * Reload runs, rebuilds the index database and splits the local order files into orders for this
 * user and the rest. The list or calendar builder then merges those files with server planner
 * entries per day, and AddFeiertageUndAuftraegeZuListe turns each day into a headline followed by
 * holiday, absence and order rows. Planner entries are matched to local files by file name, and
 * the BinBeteiligt overloads decide whether the logged-in user takes part. The month grid reports
 * changes through OnUpdateMonthGridCtrl, which rebuilds the list, and HabeAnzeigeFuer answers per
 * day whether anything would be shown and in which colour.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Xamarin.Forms;
using WebServerBase.Zugangsdaten;
using JobBasedPrgBase;
using JobBasedPrgBase.Base;
using JobBasedPrgBase.Assistent;
using WebServerBase.Assistenten;
using JobBasedPrgBase.Pages;
using JobBasedPrgBase.Datenaktualisierung;
using WebServerBase.Datenaktualisierung;
using ObbeNex.Pages;
using LibAuftrag.Base;
using LibAuftrag.DocView;
using LibAuftrag.BstPlaner;
using LibAuftrag.XMLElement;
using ObbeNex.AcrIOReplacement;
using ObbeNex.XMLHelper;
using ObbeNex.Base;
using SysaLin;
using PelbeRen.Abwesenheiten.DocView;
using PelbeRen.Abwesenheiten.XMLElement;
using PelbeRen.BstPlaner;
using PelbeRen.Termine.Base;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.XMLElement;
using FenveLio.Wetter;
using PlattformSpecific.NotificationImpl;
using PlattformSpecific.PermissionHelper;
using Permissions = Xamarin.Essentials.Permissions;

namespace LibAuftrag.Pages
{
    //********************************************************************************************************
    //********************************************************************************************************
    public class MainPageMFAutftrag : JobBasedPrgBaseMainPage<CMFAuftragDoc>
	{
        /// <summary>
        /// Replaced by a new instance on every BuildList_CanBlock and handed to the planner and
        /// absence documents, so all three share one holiday manager per build; it stays null until
        /// the first build runs.
        /// </summary>
        internal CFeiertagVerwaltung m_FeiertagVerwaltung;
        /// <summary>
        /// Replaced on every build; FindDoc on it only returns month documents for months its
        /// EnsureCache call has loaded, so lookups outside that range give null.
        /// </summary>
        internal LibAuftrag.BstPlaner.CBstPlanerDoc_MFAuftrag     m_BstPlaner = new LibAuftrag.BstPlaner.CBstPlanerDoc_MFAuftrag();
        /// <summary>
        /// Replaced on every build like the planner; FindDoc returns null for months that were not
        /// cached.
        /// </summary>
        internal PelbeRen.Abwesenheiten.DocView.CAbwesenheitenDoc  m_Abwesenheiten = new PelbeRen.Abwesenheiten.DocView.CAbwesenheitenDoc();
        /// <summary>
        /// Created only when a build runs during Reload;
        /// SetDatumsbereichUndIstFuerMichVonIndexdatenbank reads it, so it must exist before
        /// BuildAlleAuftraege_CanBlock is called.
        /// </summary>
        internal LibAuftrag.Base.CAuftragIndexDatenbank           m_AuftragIndexDatenbank;
        /// <summary>
        /// Created once in the constructor and kept; its current month and selection range feed the
        /// calendar list and the cache month.
        /// </summary>
        private LibAuftrag.Base.CAuftragPlanerMonthGridCtrl       m_MonthGridCtrl;

        /// <summary>
        /// One-shot request: OnAppearing hands it to AnwendenDoAktualisierungInOnAppAppearing,
        /// which clears it and schedules a single refresh.
        /// </summary>
        internal bool m_bDoAktualisierungInOnAppAppearing = false;
        /// <summary>
        /// One-shot request: the next AppendAlleJobBasedAktualisierungen call adds the order update
        /// step and clears the flag.
        /// </summary>
        internal bool m_bUpdateAuftrag = false;

		//****************************************************************
		public MainPageMFAutftrag()
		{
			// Keeps the bottom toolbar visible regardless of content, which holds the shortcut
			// buttons such as the today shortcut.
			m_bAlwaysShowToolbarUnten = true;
			// The order app's icons: its lists take the shortcut converter as CAuftragImageSourceFromName's base.
			CShortcutImage.Converter = LibAuftrag.Base.CAuftragImageSourceFromName.Current;

            // The grid starts on today's date, so the first calendar build and the first cache
            // month use today's month.
            T_Datum Heute = new T_Datum(); Heute.SetCurrent();
            // The grid gets this page as owner, which gives it access to the internal members such
            // as HabeAnzeigeFuer.
            m_MonthGridCtrl = new LibAuftrag.Base.CAuftragPlanerMonthGridCtrl(this, Heute);
            // Every grid update goes through OnUpdateMonthGridCtrl into a full blocking list
            // rebuild.
            m_MonthGridCtrl.m_OnUpdateMonthGridCtrl += OnUpdateMonthGridCtrl;
        }
        //****************************************************************
        protected override PageBaseWithListView_MFListViewMitSucheCtrl<CListViewItemFile> CreateListView()
        {
            // Created lazily once and then reused; OnToggleStartViewMode writes to this instance,
            // so it must have been created before the view mode is toggled.
            if (m_AuftragListView == null)
                m_AuftragListView = new CAuftragListView(this);
            return m_AuftragListView;
        }
        //****************************************************************
        private void OnUpdateMonthGridCtrl()
        {
            // Reloads data, updates the UI and shows the controls in that order; the order lists
            // themselves are only rebuilt on Reload.
            AktualisiereListe();
        }
        //****************************************************************    
        public override void AppendAlleJobBasedAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Array, bool bFuerWebServer)
        {
            // The app's direct update steps are gathered in a separate list first so they can be
            // linked to the order update step before joining the caller's list.
            List<CDatenaktualisierungBase> AktualisierungenVor = new List<CDatenaktualisierungBase>();

            // AddTo appends this app's direct refresh steps for the given assistant step into the
            // temporary list, not into Array.
            LibAuftrag.Datenaktualisierung.CAktualisierungDirect_JobBasedPrg_MFAuftrag.AddTo(AssistentSchritt, AktualisierungenVor);

            // Only when an order update was requested; otherwise the gathered steps are appended
            // unchanged and no update step exists.
            if (m_bUpdateAuftrag)
            {
                // Cleared before the step is built so a second call adds no further order update
                // step until the flag is set again.
                m_bUpdateAuftrag = false;
                LibAuftrag.Datenaktualisierung.CDatenaktualisierung_UpdateAuftrag Akt = new LibAuftrag.Datenaktualisierung.CDatenaktualisierung_UpdateAuftrag(AssistentSchritt);
                // The update step enters Array ahead of the gathered steps, which are appended
                // after it.
                Array.Add(Akt);

                // Each gathered step gets the update step in its m_ErstFortsetzenWennDieseBeendet
                // list, tying all of them to that one step.
                foreach (CDatenaktualisierungBase Schritt in AktualisierungenVor)
                    Schritt.m_ErstFortsetzenWennDieseBeendet.Add(Akt);
            }

            // Runs in both branches, so the direct steps are always part of the result; with the
            // flag set they follow the update step.
            Array.AddRange(AktualisierungenVor);
        }
        //****************************************************************    
        protected override CAssistentSchritt_Datenaktualisierung_JobBasedPrg Create_AssistentSchritt_Datenaktualisierung_WebServer(CAssistentMainPage_Aktualisierung Parent)
        {
            // Factory for the refresh assistant step used when data comes from the web server.
            return new LibAuftrag.Datenaktualisierung.CAssistentSchritt_Datenaktualisierung_MFAuftrag_WebServer(this, Parent);
        }
        //****************************************************************    
        protected override CAssistentSchritt_Datenaktualisierung_JobBasedPrg Create_AssistentSchritt_Datenaktualisierung_MobilKonverter(CAssistentMainPage_Aktualisierung Parent)
        {
            // Factory for the refresh assistant step used for the mobile converter connection
            // type.
            return new LibAuftrag.Datenaktualisierung.CAssistentSchritt_Datenaktualisierung_MFAuftrag_MobilKonverter(this, Parent);
        }
        //****************************************************************
        protected override JobBasedPrgBase.Datenaktualisierung.CAssistentMainPage_Aktualisierung_JobBasedPrg Create_AssistentMainPage_Aktualisierung_JobBasedPrg(bool bResetAll)
        {
            // CreateDatenaktualisierung is handed over as a delegate so the assistant can create
            // its refresh steps later; bResetAll is passed through unchanged.
            return new LibAuftrag.Datenaktualisierung.CAssistentMainPage_Aktualisierung_MFAuftrag
            (
                CreateDatenaktualisierung,
                bResetAll
            );
        }
        //****************************************************************
        protected override JobBasedPrgBase.Pages.PageProgrammInformationTab_ShowJobBasedPrgDatenstand CreatePageProgrammInformationTab_ShowJobBasedPrgDatenstand(PageProgrammInformation Parent)
        {
            // Supplies the order-specific data status tab for the program information page.
            return new PageProgrammInformationTab_MFAuftragDatenstand(Parent);
        }
        //****************************************************************
        protected override PageDatenaktualisierungJobBasedPrgConfig CreatePageDatenaktualisierungJobBasedPrgConfig()
        {
            // Supplies the order-specific refresh configuration page.
            return new PageDatenaktualisierungConfig_MFAuftrag();
        }
        //****************************************************************
        protected override CAssistentMainPage_Zugangsdaten CreatePageZugangsdaten()
        {
            // Supplies the order-specific access data assistant;
            // AddShortcut_ErstinitialisierungSynchronisierung also uses it for its shortcut
            // button.
            return new LibAuftrag.Assistent.CAssistentMainPage_Zugangsdaten_MFAuftrag();
        }
        //****************************************************************
        protected override void AddShortcut_ProjektNeu()
        {
            // Overrides the base shortcut with nothing, so this page never shows a "new project"
            // shortcut.
            return;
        }
        //****************************************************************
        protected override void AddShortcut_ErstinitialisierungSynchronisierung()
        {
            // The access data shortcut only appears once a synchronisation has run at least once
            // for this page's access right.
            if (PageErstinitialisierungSynchronisation.SynchronisierungWurdeEinmalAusgefuehrt(GetZugangsrecht()))
                WebServerBase.Base.CMainPageVersionskonfliktHelper.AddShortcutImageButton(this, CreatePageZugangsdaten());
        }
        //****************************************************************
        public Task GoTo(T_Datum Datum)
        {
            // Passes the date to the grid and returns an already completed task, so awaiting
            // callers do not wait for any reload.
            m_MonthGridCtrl.GoTo(Datum);
            return Task.FromResult(true);
        }
        //****************************************************************
        private void AktualisiereListe()
        {
            // Loads data blocking first, then applies it on the UI, then shows the controls;
            // AfterLoadData_UITask expects the loaded data, so the order matters.
            LadeDaten_CanBlock();
            AfterLoadData_UITask();
            ShowCtrls();
        }
        //****************************************************************
        protected override bool HabeZugangsdatenMenuepunkt()
        {
            // In multi-user mode the access data menu entry is hidden.
            return !CMultiUserOptions.m_bEnabled;
        }
        //****************************************************************
        protected override void AddMenueEintraege()
        {
            // Base entries come first; the order entries below are appended after them.
            base.AddMenueEintraege();

            // The view toggle only exists once the order access right is initialised; its label
            // names the mode it switches to, so calendar mode shows "Listendarstellung".
            if (CSuccessResult.Success(LibAuftrag.Base.CZugangsrechtAuftrag.IstInitialisiert()))
                AddMenuButton(m_bKalendarMode ? "Listendarstellung" : "Kalenderdarstellung", OnToggleStartViewMode, false);

            // The weather entry is always present; OnWetter asks for location permission before
            // opening the page.
            AddMenuButton("Wetter", OnWetter, false);

            // Logout is offered only in multi-user mode with a user logged in and no new password
            // pending.
            if (CMultiUserOptions.m_bEnabled && !CMultiUserOptions.NeedEnterNewPassword() && !String.IsNullOrEmpty(CMultiUserOptions.m_UserNameLoggedIn))
                AddMenuButton("Logout", OnLogout, false);
        }
        //****************************************************************
        private void OnLogout()
        {
            // Clears name, password and login time and saves at once, so a restart also finds no
            // logged-in user.
            CMultiUserOptions.m_UserNameLoggedIn = "";
            CMultiUserOptions.m_UserPwdLoggedIn = "";
            // The minimum tick value marks that no login time is set.
            CMultiUserOptions.m_LoginTicks = DateTime.MinValue.Ticks;
            CMultiUserOptions.Current.SaveNow();

            // Replaces the content with a fresh login view; the return value is not needed here.
            ShowMultiUserLogin();
        }
        //****************************************************************
        private async void OnWetter()
        {
            // async void, so callers do not wait; an empty or null result means the location
            // permission was granted, any other text is the reason it was not.
            string PermisionResult = await CPermissionHelper.RequestPermissions(new Permissions.BasePlatformPermission[] { new Permissions.LocationWhenInUse() });
            if (!string.IsNullOrEmpty(PermisionResult))
            {
                // On refusal the reason is shown as a long toast and the weather page is not
                // opened.
                CNotificator.DoShowToast(PermisionResult, ToastNotificatorDuration.Long);
                return;
            }

            // Opened only after the permission request succeeded.
            StartNewPage(new PageWetter(), true);
        }
        //****************************************************************
        protected override void AddShortcutMenueEintraege()
        {
            // Base shortcuts first, then the today shortcut.
            base.AddShortcutMenueEintraege();

            // The today shortcut only appears after the first synchronisation, the same rule as
            // the access data shortcut.
            if (PageErstinitialisierungSynchronisation.SynchronisierungWurdeEinmalAusgefuehrt(GetZugangsrecht()))
                AddShortcutImageButton("Heute.png", OnHeute);
        }
        //****************************************************************
        void OnToggleStartViewMode()
        {
            // Flips the stored view mode; the property reads and writes CMainViewDarstellungDaten,
            // not a page field.
            m_bKalendarMode = !m_bKalendarMode;
            // The search box is only needed in list mode; the calendar selects days through the
            // grid instead.
            m_AuftragListView.m_bBenoetigeSuchenContainer = !m_bKalendarMode;
            // UpdateUI resets and re-adds the grid's touch effect for the new mode and, in list
            // mode, already scrolls the old list.
            UpdateUI();
            // Rebuilds the data for the new mode, because list and calendar views build different
            // day ranges.
            AktualisiereListe();

            // After switching to the list, scroll again in the rebuilt list to today without a
            // message.
            if (!m_bKalendarMode)
                OnHeute_H(false);
        }
        //****************************************************************
        public void OnHeute_H(bool bMitMessage)
        {
            // In calendar mode "today" means moving the grid to today, not scrolling the list.
            if (m_bKalendarMode)
            {
                this.GoTo(T_Datum.Now);
                return;
            }

            // Taken once so every headline is compared against the same day.
            T_Datum HeuteDatum = T_Datum.Now;

            // Headlines appear in ascending date order, so the first one not before today is
            // today's or the next day with entries; for headlines on days 3, 5 and 9 with today on
            // day 6, the list scrolls to day 9.
            foreach (object Item in m_ListViewCtrl.ItemsSource)
            {       
                // Only day headlines are compared; order, holiday and absence rows between them
                // are skipped.
                CAuftragListViewItemFile_Tagesueberschrift Headline = Item as CAuftragListViewItemFile_Tagesueberschrift;
                if (Headline != null)
                {
                    if (Headline.m_Datum.Compare(HeuteDatum) >= 0)
                    {
                        // Puts the found headline at the top of the visible area without animation
                        // and ends the search.
                        m_ListViewCtrl.ScrollTo(Headline, ScrollToPosition.Start, false);
                        return;
                    }
                    continue;
                }
            }

            // No headline from today on means only older days exist; the message appears only when
            // requested, as from the shortcut.
            if(bMitMessage)
                DisplayAlert("Information", "Nur alte Aufträge vorhanden.", "Ok");
        }
        //****************************************************************
        internal class CAuftraegeJeTag
        {
            /// <summary>
            /// Day of this group; InsertAuftraegeJeTag compares it to decide where a new entry
            /// goes.
            /// </summary>
            internal T_Datum m_Datum;
            /// <summary>
            /// Entries of this day in insertion order; AddFeiertageUndAuftraegeZuListe sorts them
            /// by time range later.
            /// </summary>
            internal List<CRealAuftragListViewItemFileMantel> m_Auftraege = new List<CRealAuftragListViewItemFileMantel>();

            /// <summary>
            /// Every group starts with one entry, so a group never exists without an order.
            /// </summary>
            internal CAuftraegeJeTag(T_Datum _Datum, CRealAuftragListViewItemFileMantel Item)
            {
                // Stores a new T_Datum built from the given date rather than the caller's
                // instance, which CreateListdata_Listenansicht keeps advancing with Incr.
                m_Datum = new T_Datum(_Datum);
                m_Auftraege.Add(Item);
            }
        }
        //****************************************************************
        public void OnHeute()
        {
            // Shortcut handler: like OnHeute_H, but tells the user when only old orders exist.
            OnHeute_H(true);                
        }
        //****************************************************************
        public T_Datum m_SelectionStart
        {
            // Start of the grid's selected range; the calendar list begins here.
            get { return m_MonthGridCtrl.m_SelectionStart; }
        }
        //****************************************************************
        public T_Datum m_SelectionEnde
        {
            // End of the grid's selected range, included in the calendar list.
            get { return m_MonthGridCtrl.m_SelectionEnde; }
        }
        //****************************************************************
        public T_Datum m_CurrentDatum
        {
            // Day the grid currently shows; BuildList_CanBlock uses its month for the caches in
            // calendar mode.
            get { return m_MonthGridCtrl.m_CurrentDatum; }
        }
        //****************************************************************
        protected override void UpdateUI()
        {            
            //Immer resetten
            m_MonthGridCtrl.RemoveTouchEffekt();

            // The touch effect is removed on every call and added back only in calendar mode, so
            // switching to the list leaves the grid without it.
            base.UpdateUI();

            if (m_bKalendarMode)
            {
                m_MonthGridCtrl.AddTouchEffekt();
            }
            else
            {
                OnHeute_H(false); //Zum Tag scrollen
            }
        }
        //****************************************************************
        public bool m_bKalendarMode
        {
            // The mode lives in CMainViewDarstellungDaten, so it is read from there on every
            // access.
            get { return CMainViewDarstellungDaten.m_bKalendarMode; }
            set { CMainViewDarstellungDaten.m_bKalendarMode = value; }
        }
        //****************************************************************
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            // Three outcomes: missing access data show a hint with a configure button, an
            // uninitialised order access right shows a hint with an update button and the current
            // server, and only otherwise the list or calendar layout is built.
            PageWithStartButtonsStacklayoutHelper Helfer = new PageWithStartButtonsStacklayoutHelper(Parent);
            // Checked first, because without access data the order access right cannot be
            // initialised either.
            CSuccessResult ReturnValue = CZugangsdaten.IstInitialisiert();
            if (!CSuccessResult.Success(ReturnValue))
            {
                Helfer.AddStartTextBold("Achtung"); Helfer.AddStartTextNormal(CSuccessResult.GetFehlermeldung(ReturnValue));
                Helfer.AddStartTextNormal("Änderung über das Menü > Zugangsdaten möglich.");
                Helfer.AddStartAbstand();
                Helfer.AddFlatStartButton_JetztKonfigurieren(OnZugangsdaten);
                return;
            }

            // Access data exist but the order data are not initialised yet, so an update is
            // offered instead of the list.
            ReturnValue = LibAuftrag.Base.CZugangsrechtAuftrag.IstInitialisiert();
            if (!CSuccessResult.Success(ReturnValue))
            {
                Helfer.AddStartTextBold("Achtung"); Helfer.AddStartTextNormal(CSuccessResult.GetFehlermeldung(ReturnValue));
                // The hint names the refresh route matching the connection type: the menu for the
                // web server, the cloud tool otherwise.
                if (CZugangsdaten.IstVerbindungsTypWebServer)
                    Helfer.AddStartTextNormal("Aktualisierung über das Menü / Jetzt Aktualisieren");
                else
                    Helfer.AddStartTextNormal("Aktualisierung über das Werkzeug \"Wolke\" unten.");
                Helfer.AddStartAbstand();
                Helfer.AddFlatStartButton_JetztAktualisieren(OnAktualisieren);
                Helfer.AddStartAbstand();
                // Shows the configured data server as text so the user can check it before
                // changing access data.
                Helfer.AddStartTextNormal("Aktueller Datenserver: " + CVerbindungsTypItem.GetAsText(CZugangsdaten.Current.m_VerbindungsTyp));
                Helfer.AddStartTextNormal("Änderung über das Menü / Zugangsdaten");
                return;
            }


            // Holds grid and list side by side or stacked in calendar mode; it is new on every
            // call.
            RelativeLayout TopLayout = new RelativeLayout();
            TopLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            TopLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            // The list container is created once and reused by later AddContent calls, such as
            // after an orientation change; only the first creation lets the base fill it with the
            // list.
            if (m_ListParent == null)
            {
                m_ListParent = new StackLayout() { Orientation = StackOrientation.Vertical };
                m_ListParent.HorizontalOptions = LayoutOptions.FillAndExpand;
                m_ListParent.VerticalOptions = LayoutOptions.FillAndExpand;
                base.AddContent(bIsHoriz, m_ListParent);
            }

            if (m_bKalendarMode)
            {
                // Constraints compute positions from the parent's size at layout time, so the
                // split follows size changes.
                var heightConstraint = Constraint.RelativeToParent((parent) => { return parent.Height; });

                var xConstraint = Constraint.RelativeToParent((parent) => { return 0; });
                var xConstraint2 = Constraint.RelativeToParent((parent) => { return parent.Width / 2; });
                var yConstraint = Constraint.RelativeToParent((parent) => { return 0; });

                // Landscape puts the grid in the left half and the list in the right half at full
                // height; at a width of 800 the grid spans 0 to 400 and the list 400 to 800.
                if (bIsHoriz)
                {
                    TopLayout.Children.Add(m_MonthGridCtrl, xConstraint, yConstraint, xConstraint2, heightConstraint);
                    TopLayout.Children.Add(m_ListParent, xConstraint2, yConstraint, xConstraint2, heightConstraint);
                }
                else
                {
                    // Portrait stacks the grid over the list at full width; at a height of 1000
                    // the grid gets 0 to 500 and the list 500 to 1000.
                    var widthConstraint = Constraint.RelativeToParent((parent) => { return parent.Width; });
                    var heightConstraint2 = Constraint.RelativeToParent((parent) => { return parent.Height / 2; });

                    TopLayout.Children.Add(m_MonthGridCtrl, xConstraint, yConstraint, widthConstraint, heightConstraint2);
                    TopLayout.Children.Add(m_ListParent, xConstraint, heightConstraint2, widthConstraint, heightConstraint2);
                }
                Parent.Children.Add(TopLayout);
            }
            else
            {
                // List mode shows only the list container, without the grid.
                Parent.Children.Add(m_ListParent);
            }
        }        
        //****************************************************************
        protected override bool BehandleOrientationChange()
        {
            // Returns true for every orientation; AddContent picks its layout from bIsHoriz.
            return true;
        }
        //****************************************************************
        public override CListViewItemJobFile CreateListItem(CListViewItemFile File, bool bIsMobilePath)
        {
            // Every file of the list becomes an order item, which later gets dates, status and
            // diary info.
            return new CAuftragListViewItemFile(this, File, bIsMobilePath);
        }
        //****************************************************************
        protected override View CreateMainItemView()
        {
            //****************************
            Label DisplayNameLabel = CreateMainItemLabel("m_DisplayName");
            // Each label binds to item properties by name string, resolved at runtime against the
            // row's item; a row type without a property simply leaves that value unset.
            InitItemLabel(DisplayNameLabel);
            // Background and alignment come from the item, so headlines and order rows can look
            // different in the same template.
            DisplayNameLabel.SetBinding(Label.BackgroundColorProperty, "m_DisplayName_BKColor");
            DisplayNameLabel.SetBinding(Label.HorizontalTextAlignmentProperty, "m_HorizontalTextAlignment");
            //****************************

            Label DisplayZeitraum = CreateMainItemLabel("m_DisplayZeitraum");
            // Shown only when the item sets m_VisibleZeitraum; its text decorations also come from
            // the item.
            DisplayZeitraum.SetBinding(Label.IsVisibleProperty, "m_VisibleZeitraum");
            DisplayZeitraum.SetBinding(Label.TextDecorationsProperty, "m_DisplayName_TextDecorations");

            Label PlanerNotizLabel = CreateMainItemLabel("m_PlanerNotiz");
            // The planner note line is hidden unless the item sets m_VisiblePlanerNotiz.
            PlanerNotizLabel.SetBinding(Label.IsVisibleProperty, "m_VisiblePlanerNotiz");

            //**********  
            StackLayout LabelLayout = new StackLayout() { Orientation = StackOrientation.Vertical };
            // The three labels stack vertically in the order name, time range, note.
            LabelLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            LabelLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

            LabelLayout.Children.Add(DisplayNameLabel);
            LabelLayout.Children.Add(DisplayZeitraum);
            LabelLayout.Children.Add(PlanerNotizLabel);

            //**********  
            Image ImgView = PageDateiListeBase.CreateDirFileImageMitBindings();
            // The image is hidden for rows without a job file image, such as text-only rows.
            ImgView.SetBinding(Image.IsVisibleProperty, "m_HasJobFileImage");
            ImgView.SetBinding(Image.SourceProperty, "m_JobFileImage");
            //**********
            StackLayout mainLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
            mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            mainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

            mainLayout.Children.Add(ImgView);
            mainLayout.Children.Add(LabelLayout);

            return mainLayout;
        }
        //****************************************************************
        protected override async Task Reload()
        {
            // The flag is set only while the base reload runs, so only builds started from Reload
            // rebuild the index database and the order lists.
            m_bInReload = true;
            await base.Reload();
            m_bInReload = false;
        }
        //****************************************************************
        private bool m_bInReload = false;
        /// <summary>
        /// Same instance that CreateListView returns; OnToggleStartViewMode switches its search
        /// container.
        /// </summary>
        private CAuftragListView m_AuftragListView;
        /// <summary>
        /// Built once in AddContent and then moved between layouts.
        /// </summary>
        private StackLayout m_ListParent;
        //****************************************************************
        List<CAuftragListViewItemFile> m_AuftraegNichtFuerMich = new List<CAuftragListViewItemFile>();
        /// <summary>
        /// Orders shown for the user; filled on reload and grown by FindAuftrag.
        /// </summary>
        List<CAuftragListViewItemFile> m_AlleAuftraege = new List<CAuftragListViewItemFile>();
        /// <summary>
        /// Diary files with the diary extension, gathered before the orders so InitSyncCount can
        /// match them.
        /// </summary>
        List<MFFSFile> m_CurrentBtbFiles = new List<MFFSFile>();
        //****************************************************************
        private void InitCurrentBtbFiles()
        {
            // The diary document is only used for its folder and file extension.
            CBautagebuchDoc BautagebuchDoc = new CBautagebuchDoc();

            // Cleared first so a diary that was deleted since the last reload is no longer
            // matched.
            m_CurrentBtbFiles.Clear();
            foreach (MFFSFile FFile in BautagebuchDoc.GetDocumentFolder().Files)
            {
                // Extensions compare case-insensitively, so upper and lower case variants both
                // count.
                if (CCompare.CompareNoCase(CFileHelper.GetExtension(FFile.FullName), BautagebuchDoc.GetProjektFilesExtension()) == 0)
                    m_CurrentBtbFiles.Add(FFile);
            }
        }
        //****************************************************************
        private void InitSyncCount(CAuftragListViewItemFile AuftragFile)
        {
            // Guards for items without a file, which InitAuftragFileItem does not check itself.
            if (AuftragFile == null)
                return;

            if (AuftragFile.m_IFile == null)
                return;

            // An order may own several diaries; each match adds one info entry.
            foreach (MFFSFile FFile in m_CurrentBtbFiles)
            {

                // A temporary order document carrying only the file name is enough for the
                // ownership check.
                if (PageBautagebuecher.GehoertBautagebuchZuAuftrag(new CMFAuftragDoc() { m_Filename = AuftragFile.m_IFile.FullName }, FFile.FullName))
                {                    
                    // Sync and mail times come from companion files with ".sync" and ".mail"
                    // suffixes and are overwritten by each further matching diary, so the last
                    // match sets them.
                    AuftragFile.m_SyncTimeUTC = GetDateTimeOtherTempFileUTC(FFile, ".sync");
                    AuftragFile.m_SentToEmailUTC = GetDateTimeOtherTempFileUTC(FFile, ".mail");
                    CAuftragListViewItemFile_BtbInfoSync AuftragInfo = new CAuftragListViewItemFile_BtbInfoSync(AuftragFile, FFile);
                    AuftragFile.m_InfoTagebuecher.Add(AuftragInfo);

                    // Only diaries with a sync or mail time also go into the sync info list.
                    if (AuftragFile.m_SyncTimeUTC.HasValue || AuftragFile.m_SentToEmailUTC.HasValue)
                    {
                        AuftragFile.m_SyncInfoTagebuecher.Add(AuftragInfo);
                    }
                }
            }
        }
        //****************************************************************
        private void InitAuftragFileItem(CAuftragListViewItemFile AuftragFile)
        {
            // The ".lastopened" companion file's write time serves as the last-opened time;
            // without that file m_LastOpened keeps its value.
            MFFSFile FFile = MFFSFileSystem.GetFile(AuftragFile.m_IFile.FullName + ".lastopened");
            if (FFile != null && FFile.Exists)
            {
                AuftragFile.m_LastOpened = FFile.LastWriteTime;
            }

            // Runs after the last-opened time, on the diary list gathered by InitCurrentBtbFiles.
            InitSyncCount(AuftragFile);
        }
        //****************************************************************
        private void BuildAlleAuftraege_CanBlock()
        {            
            //**************************
            List<CListViewItemFile> FilesFromFileSystem = new List<CListViewItemFile>();
            //**************************
            InitCurrentBtbFiles();
            //**************************
            m_AlleAuftraege.Clear();
            // Both lists are rebuilt from scratch on each reload, which also drops orders promoted
            // by FindAuftrag before.
            m_AuftraegNichtFuerMich.Clear();
            
            // Fills the list from the file system; only items that are order items are kept below.
            AddFiles(FilesFromFileSystem,false);

            //Alle Files die wir haben
            foreach (CListViewItemFile Item in FilesFromFileSystem)
            {
                CAuftragListViewItemFile AuftragFile = Item as CAuftragListViewItemFile;

                if (AuftragFile != null)
                {       
                    // Rejected orders are not initialised; FindAuftrag initialises them if a
                    // planner entry later promotes them.
                    if (!SetDatumsbereichUndIstFuerMichVonIndexdatenbank(AuftragFile))                 
                    {
                        m_AuftraegNichtFuerMich.Add(AuftragFile);
                        continue;
                    }

                    m_AlleAuftraege.Add(AuftragFile);
                    // Last-opened time and diary info are only loaded for accepted orders.
                    InitAuftragFileItem(AuftragFile);
                }
            }          
        }
        //****************************************************************
        protected override IListViewItemSource<CListViewItemFile> BuildList_CanBlock()
        {
            //****************************
            CSeriennummernHelper.Current.Update().Wait();
            //****************************
            m_FeiertagVerwaltung = new CFeiertagVerwaltung();
            // Holidays, planner and absences are cached around the month shown (the grid's in the
            // calendar view, today's in the list view, which shows the months around today) and share
            // one holiday manager; they are new objects on every build, so no data is kept from a
            // previous month.
            T_Datum CacheDatum = m_MonthGridCtrl.m_CurrentDatum;
            // The list view always caches around today's month, independent of where the grid
            // stands.
            if (!m_bKalendarMode) { CacheDatum = new T_Datum(); CacheDatum.SetCurrent(); }
            m_FeiertagVerwaltung.EnsureCache(CacheDatum.Jahr, 1, false);
            //****************************
            m_BstPlaner = new CBstPlanerDoc_MFAuftrag();
            // Set before EnsureCache runs, so the planner cache is loaded with this build's
            // holiday manager.
            m_BstPlaner.m_FeiertagVerwaltung = m_FeiertagVerwaltung;
            // Wait blocks until the month data are loaded; together with the serial number update
            // this makes the whole method block.
            m_BstPlaner.EnsureCache(new CMonatJahr(CacheDatum.Jahr, CacheDatum.Monat), 1, false).Wait();
            m_Abwesenheiten = new CAbwesenheitenDoc();
            // The absences share the same holiday manager as the planner.
            m_Abwesenheiten.m_FeiertagVerwaltung = m_FeiertagVerwaltung;
            m_Abwesenheiten.EnsureCache(new CMonatJahr(CacheDatum.Jahr, CacheDatum.Monat), 1, false).Wait();
            //****************************
            if (m_bInReload)
            {
                // A fresh index database is built from scratch for this page before the order
                // lists are split, because SetDatumsbereichUndIstFuerMichVonIndexdatenbank looks
                // files up in it.
                m_AuftragIndexDatenbank = new CAuftragIndexDatenbank();
                m_AuftragIndexDatenbank.InitDatenbankNow(this);
                BuildAlleAuftraege_CanBlock();
            }
            //****************************
            List<CListViewItemFile> Daten = m_bKalendarMode ? CreateListdata_Kalenderansicht() : CreateListdata_Listenansicht();            

            // The day-grouped rows become the list source; AnwendenSortierung does nothing, so
            // this order stays.
            return CreateListViewItemSource(Daten);
        }
        //****************************************************************
        private void InsertAuftraegeJeTag(List<CAuftraegeJeTag> Liste, CRealAuftragListViewItemFileMantel Item, T_Datum Datum)
        {
            // Keeps groups sorted by ascending date with a linear scan: with groups for days 2 and
            // 5, day 4 is inserted before 5, day 5 joins the existing group and day 7 is appended.
            for (int i = 0; i < Liste.Count; i++)
            {
                CAuftraegeJeTag AuftraegeImTag = Liste[i];
                int Vergleich = AuftraegeImTag.m_Datum.Compare(Datum);

                // Same day: the entry joins the existing group instead of creating a second one.
                if (Vergleich == 0)
                {
                    AuftraegeImTag.m_Auftraege.Add(Item);
                    return;
                }
                else if (Vergleich > 0)
                {
                    Liste.Insert(i, new CAuftraegeJeTag(Datum, Item));
                    return;
                }
            }

            // Reached on an empty list or when every group is earlier.
            Liste.Add(new CAuftraegeJeTag(Datum, Item));
        }
        //****************************************************************
        private CAuftragListViewItemFile FindAuftrag(XmlElementBstPlaner Item)
        {
            // Searches the user's orders first, then the rejected ones; a hit among the rejected
            // ones is moved over and initialised, so later lookups find it in the first list.
            CAuftragListViewItemFile Result = FindAuftrag(Item, m_AlleAuftraege);            
            if (Result == null)
            {                   
                Result = FindAuftrag(Item, m_AuftraegNichtFuerMich);
                if (Result != null)
                {
                    // Moving changes both lists, so this must not run while one of them is being
                    // enumerated.
                    m_AuftraegNichtFuerMich.Remove(Result);
                    m_AlleAuftraege.Add(Result);
                    InitAuftragFileItem(Result);
                }
            }
            return Result;
        }
        //****************************************************************
        List<CListViewItemFile> CreateListdata_Listenansicht()
        {
            // The list view shows file orders with status 0 that have both dates, plus planner
            // entries of last, current and next month.
            List<CAuftraegeJeTag> AuftraegeJeTag = new List<CAuftraegeJeTag>();

            foreach (CAuftragListViewItemFile AuftragItem in m_AlleAuftraege)
            {
                // Orders with another status or a missing date are left out of the list view,
                // unlike in the calendar view.
                if (AuftragItem.m_AuftragStatus == 0 && AuftragItem.m_JobDatumVon != null && AuftragItem.m_JobDatumBis != null)
                {
                    T_Datum Datum = new T_Datum(AuftragItem.m_JobDatumVon);
                    // Both ends are included: an order from day 3 to day 5 creates three entries,
                    // on days 3, 4 and 5.
                    while (Datum.Compare(AuftragItem.m_JobDatumBis) <= 0)
                    {
                        // The same Datum object is passed on and then advanced, so the wrapper and
                        // the group must not keep that instance.
                        InsertAuftraegeJeTag(AuftraegeJeTag, new CRealAuftragListViewItemFileMantel(AuftragItem, Datum), Datum);
                        Datum.Incr();
                    }
                }
            }

            //******************************************************************************
            //Letzten, aktuellen und nächsten Monat anzeigen
            T_Datum HeuteDatum = new T_Datum();
            HeuteDatum.SetCurrent();
            CMonatJahr StartDatum = new CMonatJahr(HeuteDatum.Jahr, HeuteDatum.Monat);
            CMonatJahr EndeDatum = new CMonatJahr(HeuteDatum.Jahr, HeuteDatum.Monat);
            // Today in month 6 gives months 5 to 7, the planner range the list shows.
            StartDatum.Add(-1); EndeDatum.Add(+1);
            //******************************************************************************
            CMonatJahr CurrentDoc = new CMonatJahr(StartDatum);
            while (CurrentDoc.Compare(EndeDatum) <= 0)
            {
                // A month the planner has not cached gives null and is skipped.
                CBstPlanerMonatDoc PlanerDoc = m_BstPlaner.FindDoc(CurrentDoc);
                if (PlanerDoc != null)
                {
                    foreach (XmlElementBstPlaner MFAuftrag in PlanerDoc.m_XmlData.GetList())
                    {
                        //****************************************************************
                        if (!MFAuftrag.m_IstMobilerAuftrag || !BinBeteiligt(MFAuftrag))
                            continue;
                        //****************************************************************
                        CAuftragListViewItemFile ListItem = FindAuftrag(MFAuftrag);
                        // Planner entries without a local file are still listed; those whose file
                        // has another status are dropped.
                        if (ListItem == null || ListItem.m_AuftragStatus == 0)
                        {
                            InsertAuftraegeJeTag(AuftraegeJeTag, new CRealAuftragListViewItemFileMantel(ListItem, MFAuftrag.m_XmlDatum.Value, MFAuftrag), MFAuftrag.m_XmlDatum.Value);
                        }
                    }
                }
                // Advances one month until the end month has been handled.
                CurrentDoc.Incr();
            }

            List<CListViewItemFile> Result = new List<CListViewItemFile>();

            // Groups are already in date order, so headlines follow ascending dates.
            foreach (CAuftraegeJeTag AuftraegeImTag in AuftraegeJeTag)
                AddFeiertageUndAuftraegeZuListe(Result, AuftraegeImTag.m_Auftraege, AuftraegeImTag.m_Datum);

            return Result;
        }
        //****************************************************************
        internal static bool ZeigeAbwesenheiten()
        {
            // Absences are shown only outside multi-user mode, in the list rows and in the grid
            // colours alike.
            return !CMultiUserOptions.m_bEnabled;
        }
        //****************************************************************
        void AddFeiertageUndAuftraegeZuListe(List<CListViewItemFile> GesamtResult, List<CRealAuftragListViewItemFileMantel> ResultTag, T_Datum Datum)
        {
            // Absences are stored per month, so the day's month selects the document.
            CMonatJahr DatumMJ = new CMonatJahr(Datum.Jahr, Datum.Monat);

            // Collects the rows under the day's headline: holidays, absences, then orders or a "no
            // orders" note.
            List<CListViewItemJobFile> Headline = new List<CListViewItemJobFile>();
            //****************
            List<CFeiertagInfoTermin> Feiertage = new List<CFeiertagInfoTermin>();
            // Holidays come first under the day's headline.
            m_FeiertagVerwaltung.AddFeiertage(Datum, Feiertage, false);
            foreach (CFeiertagInfoTermin Item in Feiertage)
            {
                Headline.Add(new CAuftragListViewItemFile_SimpleText(Item.m_Bezeichnung));
            }
            //****************
            if (ZeigeAbwesenheiten())
            {
                // A missing absence month gives no absence rows.
                CAbwesenheitenMonatDoc AbwesenheitDoc = m_Abwesenheiten.FindDoc(DatumMJ);
                if (AbwesenheitDoc != null)
                {
                    foreach (XmlElementAbwesenheit Item in AbwesenheitDoc.m_XmlData.GetList())
                    {
                        // Only absences dated on exactly this day are listed.
                        if (Item.m_XmlDatum.Value.Compare(Datum) != 0) continue;

                        // Each row reads time range, type and person in that order, joined with
                        // spaces.
                        StringBuilder Text = new StringBuilder();
                        Text.Append(Item.GetZeitbereichAlsText());
                        CCommon.AppendText(Text, Item.GetTypAlsText(), " ");
                        CCommon.AppendText(Text, Item.GetPersonalAlsText(), " ");
                        Headline.Add(new CAuftragListViewItemFile_SimpleText(Text.ToString()));
                    }
                }
            }
            //****************            
            if (ResultTag.Count == 0)
            {
                // Only occurs in the calendar view, which builds every day of the selection; list
                // view groups always hold at least one entry.
                Headline.Add(new CAuftragListViewItemFile_SimpleText("Keine Aufträge"));
            }
            else
            {
                // Entries are sorted by time range before they become rows; entries without a list
                // item are skipped.
                ResultTag.Sort((lhs, rhs) => { return lhs.CompareZeitraum(rhs); });
                foreach (CRealAuftragListViewItemFileMantel Item in ResultTag)
                {
                    CListViewItemJobFile ItemFile = Item.GetListItem();
                    if (ItemFile != null)
                        Headline.Add(ItemFile);
                }
            }
            //****************

            CAuftragListViewItemFile_Tagesueberschrift HLEintrag = new CAuftragListViewItemFile_Tagesueberschrift(Datum);
            // The headline keeps its own copy of the rows, which OpenDocumentFile uses to open a
            // lone entry directly.
            HLEintrag.Content.AddRange(Headline);

            GesamtResult.Add(HLEintrag);
            // The same rows also follow the headline in the flat list, so each day reads headline
            // then rows.
            GesamtResult.AddRange(Headline);
        }
        //****************************************************************
        List<CListViewItemFile> CreateListdata_Kalenderansicht()
        {
            // Every day of the grid selection gets a headline, even days without any entry.
            List<CListViewItemFile> Result = new List<CListViewItemFile>();

            // A new T_Datum is built from the selection start, so advancing it below leaves the
            // grid's value alone.
            T_Datum Datum = new T_Datum(m_MonthGridCtrl.m_SelectionStart);
            while (Datum.Compare(m_MonthGridCtrl.m_SelectionEnde) <= 0)
            {
                CMonatJahr DatumMJ = new CMonatJahr(Datum.Jahr, Datum.Monat);
                
                List<CRealAuftragListViewItemFileMantel> AuftraegeTag = new List<CRealAuftragListViewItemFileMantel>();

                //Zu diesem Tag gehörenden aus Datei-Liste nehmen
                foreach (CAuftragListViewItemFile AuftragItem in m_AlleAuftraege)
                {
                    // Here any status counts, unlike the list view, as long as the day lies within
                    // the order's dates.
                    if (GehoertZuBereich(AuftragItem.m_JobDatumVon, AuftragItem.m_JobDatumBis, Datum))
                        AuftraegeTag.Add(new CRealAuftragListViewItemFileMantel(AuftragItem, Datum));
                }

                //Die die im Datenserver Planer verplant sind dazutun
                CBstPlanerMonatDoc PlanerDoc = m_BstPlaner.FindDoc(DatumMJ);
                // A month without a planner document is treated as an empty planner list.
                List<XmlElementBstPlaner> BstPlaner = PlanerDoc != null ? PlanerDoc.m_XmlData.GetList() : new List<XmlElementBstPlaner>();
                for (int i = 0; i < BstPlaner.Count; i++)
                {
                    XmlElementBstPlaner BstPlanerItem = BstPlaner[i];

                    if (!BstPlanerItem.m_IstMobilerAuftrag)
                        continue;
                    // Only planner entries dated on exactly this day are taken.
                    if (BstPlanerItem.m_XmlDatum.Value.Compare(Datum) != 0)
                        continue;

                    if (!BinBeteiligt(BstPlanerItem))
                        continue;

                    // May be null when no local file matches; the entry is still added with the
                    // planner data.
                    CAuftragListViewItemFile FileItem = FindAuftrag(BstPlanerItem);
                    AuftraegeTag.Add(new CRealAuftragListViewItemFileMantel(FileItem, Datum, BstPlanerItem));
                }
                
                AddFeiertageUndAuftraegeZuListe(Result, AuftraegeTag, Datum);

                // Advances a day until the selection end has been handled.
                Datum.Incr();
            }

            return Result;
        }        
        //****************************************************************
        CAuftragListViewItemFile FindAuftrag(XmlElementBstPlaner BstItem, List<CAuftragListViewItemFile> Auftraege)
        {
            // Returns the first order whose file name with extension equals the planner's source
            // name, ignoring case; this overload never moves items between lists.
            foreach (CAuftragListViewItemFile AuftragItem in Auftraege)
            {
                string CmpWith = AuftragItem.GetFileNameWithExtension();
                string strBst = BstItem.m_MobilerAuftrag.m_XmlSrcName.Value;
                if(CCompare.CompareNoCase(CmpWith, strBst) == 0)
                {
                    return AuftragItem;
                }
            }
            return null;
        }
        //****************************************************************
        protected override CMFAuftragDoc CreateDocument()
        {
            // Passes straight through; the order-specific setup happens in
            // InitCreatedCreateDocumentForOpen.
            return base.CreateDocument();
        }
        //****************************************************************
        // Um beim Auftrag diverse Hackerien zu machen (Siehe Auftrag.Base.CDoc.InitCreatedCreateDocumentForOpen()) 
        //da müssen wir leider hier sehr speziell initialisieren
        protected override void InitCreatedCreateDocumentForOpen(CJobBasedDocBase _Doc, CListViewItemJobFile _JobItem)
        {
            // Copies the planner origin only when document and item are both order types; the base
            // initialisation runs in every case afterwards.
            if (_Doc is CMFAuftragDoc && _JobItem is CAuftragListViewItemFile)
            {                
                CMFAuftragDoc Doc = _Doc as CMFAuftragDoc;
                CAuftragListViewItemFile JobItem = _JobItem as CAuftragListViewItemFile;

                Doc.m_ViaBstPlaner = JobItem.m_ViaBstPlaner;
            }

            base.InitCreatedCreateDocumentForOpen(_Doc, _JobItem);
        }
        //****************************************************************
        protected async override void OpenDocumentFile(CJobBasedDocBase _Doc, CListViewItemJobFile _JobItem)
        {
            // A headline tap opens its entry only if the day holds exactly one row; with more rows
            // nothing happens.
            if (_JobItem is CAuftragListViewItemFile_Tagesueberschrift)
            {
                CAuftragListViewItemFile_Tagesueberschrift AuftragListViewItemFile = _JobItem as CAuftragListViewItemFile_Tagesueberschrift;
                if (AuftragListViewItemFile.Content.Count == 1)
                    OpenDocumentFile(_Doc, AuftragListViewItemFile.Content[0]);
            }
            else if (_JobItem is CAuftragListViewItemFile_TempEintrag)
            {
                // Temporary entries cannot be opened, so the tap is ignored.
                ;
            }
            else if (_JobItem is CAuftragListViewItemFile_NochNichtHeruntergeladen)
            {
                // An order not downloaded yet can only be fetched from the web server; other
                // connection types just get a notice.
                if(CZugangsdaten.IstVerbindungsTypWebServer)
                {
                    if (await DisplayAlert("Information", "Den Auftrag jetzt herunterladen?", "Ja", "Nein"))
                    {
                        CAuftragListViewItemFile_NochNichtHeruntergeladen ItemFile = _JobItem as CAuftragListViewItemFile_NochNichtHeruntergeladen;
                        LibAuftrag.Datenaktualisierung.CAssistentMainPage_Aktualisierung_MFAuftrag Assistent = new LibAuftrag.Datenaktualisierung.CAssistentMainPage_Aktualisierung_MFAuftrag(CreateDatenaktualisierung, false);
                        // The refresh assistant is told to fetch this order file, then started as
                        // a new page.
                        Assistent.EnsureDownloadAuftraege.Add(ItemFile.GetDateinameAuftrag());
                        StartNewPage(Assistent, true);
                    }
                }
                else
                {
                    await DisplayAlert("Information", "Der Auftrag wurde nicht heruntergeladen.", "OK");
                }
            }
            else
            {
                // A normal order tap: if the file was written after it was last opened, the
                // document is marked as changed since the last read.
                CAuftragListViewItemFile AuftragListViewItemFile = _JobItem as CAuftragListViewItemFile;
                CMFAuftragDoc              AuftragDoc = _Doc as CMFAuftragDoc;

                if (AuftragListViewItemFile != null && AuftragDoc != null)
                {
                    if (AuftragListViewItemFile.m_LastOpened != null)
                    {
                        if (AuftragListViewItemFile.m_LastOpened < AuftragListViewItemFile.m_LastWriteTime)
                        {
                            AuftragDoc.m_bModifiedAfterLastRead = true;
                        }
                    }
                }

                // Records the open before the document is opened.
                CJobBasedDocBase.AddLastOpenedFileFlagFor(AuftragListViewItemFile.m_IFile);
                AuftragDoc.OpenDocument(this, AuftragListViewItemFile.m_IFile);
            }
        }
        //****************************************************************
        //****************************************************************
        private bool BinBeteiligt(string DefaultNutzer, XmlElementSinglePerson Person)
        {
            // Names compare case-insensitively with the given user.
            return CCompare.CompareNoCase(Person.GetName(), DefaultNutzer) == 0;
        }
        //****************************************************************
        private bool BinBeteiligt(CAuftragIndexDatenbankItem DBItem)
        {
            if (!CZugangsdaten.IstVerbindungsTypWebServer)
                return true; //Bei alles anderen als Webserver besteht ja nur die Möglichkeit dass wir die komplette Auftragsliste bekommen bekommen

            // Checks foreman, then staff, then site managers, and stops at the first match.
            string Default = CZugangsrechtAuftrag.m_Nutzer;
            if (BinBeteiligt(Default, DBItem.m_XmlVorarbeiter))
                return true;

            foreach (XmlElementSinglePerson Person in DBItem.m_XmlPersonal.GetList())
            {
                if(BinBeteiligt(Default, Person))
                    return true;
            }
            foreach (XmlElementSinglePerson Person in DBItem.m_XmlBauleiter.GetList())
            {
                if(BinBeteiligt(Default, Person))
                    return true;
            }
            return false;
        }
        //****************************************************************
        private bool BinBeteiligt(XmlElementBstPlaner Item)
        {
            // Planner resources match by name with a suffix: type 1 needs the user to equal the
            // name plus " (M)", type 2 the name plus " (A)"; with resource name X, user "X (M)"
            // matches a type 1 entry, other types never match.
            string Default = CZugangsrechtAuftrag.m_Nutzer;

            //Im Server Planner freigegebenen und jetzt koordinierten und da eingegebenen:
            foreach (XmlElementBstPlanerResource PlannerItem in Item.m_XmlPlanerResourceListe.GetList())
            {
                if (PlannerItem.m_XmlTyp.Value == 1)
                {
                    if (Default.Equals(PlannerItem.m_XmlName.Value + " (M)"))
                        return true;
                    else
                        continue;
                }
                else if(PlannerItem.m_XmlTyp.Value == 2)
                {
                    if (Default.Equals(PlannerItem.m_XmlName.Value + " (A)"))
                        return true;
                }
            }           
            //****************************

            //Auf jeden Fall im Auftrag, bzw. wenn ich Bauleiter bin (nicht Local mehr)
            CAuftragListViewItemFile AuftragFile = FindAuftrag(Item, m_AlleAuftraege);
            if (AuftragFile == null)
            {
                AuftragFile = FindAuftrag(Item, m_AuftraegNichtFuerMich);
            }            
            if (AuftragFile != null)
            {
                // Without an index entry the site manager check is skipped and the result is
                // false.
                CAuftragIndexDatenbankItem DBItem = AuftragFile.GetDBItem();
                
                if (DBItem != null)
                {
                    foreach (XmlElementSinglePerson Person in DBItem.m_XmlBauleiter.GetList())
                    {
                        if (BinBeteiligt(Default, Person))
                            return true;
                    }
                }
            }
            return false;
        }
        //****************************************************************
        private bool SetDatumsbereichUndIstFuerMichVonIndexdatenbank(CAuftragListViewItemFile AuftragFile)
        {
            //*********************************
            //Errechnen dass die gleiche Datei nicht soeben im Upload ist
            int SyncIndex = 0;
            // The returned index is not used; the match alone excludes the file.
            if (m_AuftragIndexDatenbank.FindNotSyncItem(AuftragFile.m_IFile.Name, out SyncIndex) != null)
                return false; //Muss auf Sync warten
            //*********************************
            int Index = 0;
            // A file missing from the index database is not shown for the user.
            CAuftragIndexDatenbankItem DatenbankItem = m_AuftragIndexDatenbank.FindItem(AuftragFile.m_IFile.Name, out Index);            
            if(DatenbankItem == null)
                return false;
            //*********************************

            if (AuftragFile.m_LastWriteTime == null)
                return false;

            // Zeitraum, status and reason are copied before the date type and participation
            // checks, so a file rejected below still carries them.
            AuftragFile.m_strZeitraum = DatenbankItem.m_XmlAuftragDatum.GetZeitraumText();
            AuftragFile.m_AuftragStatus = DatenbankItem.m_XmlAuftragDatum.m_XmlAuftragStatus.Value;
            AuftragFile.m_AuftragStatusGrund = DatenbankItem.m_XmlAuftragDatum.m_XmlAuftragStatusGrund.Value;

            //Baustelle ergänzen
            XmlElementBaustellenItem Baustelle = CSeriennummernHelper.Current.GetBaustellenItemZuID(DatenbankItem.m_BstID.Value);
            // Without a site for the site ID the cost center stays unchanged.
            if (Baustelle != null)
            {
                AuftragFile.m_strItemKstStelle = Baustelle.m_strItemKstStelle;
            }

            // Type 0 is a single day, so both dates come from DatumVon; type 1 is a range from
            // DatumVon to DatumBis; any other type rejects the file.
            if (DatenbankItem.m_XmlAuftragDatum.m_XmlAuftragDatumItemTyp.Value == 0)
            {
                AuftragFile.m_JobDatumVon = new T_Datum(DatenbankItem.m_XmlAuftragDatum.m_XmlDatumVon.Value);
                AuftragFile.m_JobDatumBis = new T_Datum(DatenbankItem.m_XmlAuftragDatum.m_XmlDatumVon.Value);
            }
            else if (DatenbankItem.m_XmlAuftragDatum.m_XmlAuftragDatumItemTyp.Value == 1)
            {
                AuftragFile.m_JobDatumVon = new T_Datum(DatenbankItem.m_XmlAuftragDatum.m_XmlDatumVon.Value);
                AuftragFile.m_JobDatumBis = new T_Datum(DatenbankItem.m_XmlAuftragDatum.m_XmlDatumBis.Value);
            }
            else
            {
                return false;
            }

            // Participation is checked last, after the dates have already been set.
            if (!BinBeteiligt(DatenbankItem))
                return false;

            return true;
        }
        //****************************************************************
        private static bool GehoertZuBereich(T_Datum JobDatumVon, T_Datum JobDatumBis, T_Datum Datum)
        {
            // A missing date never matches, so such orders do not appear in the calendar.
            if (JobDatumVon == null)
                return false;
            if (JobDatumBis == null)
                return false;

            // Both ends are included: for days 3 to 5, day 5 matches and day 6 does not.
            if (JobDatumBis.Compare(Datum) < 0)
                return false;
            if (JobDatumVon.Compare(Datum) > 0)
                return false;

            return true;
        }
        //****************************************************************
        //****************************************************************
        internal bool HabeAnzeigeFuer(T_Datum Datum, out Color Clr)
        {
            // Blue is the default; orders, from files or the planner, return blue at the first
            // match, so an order day stays blue even with an absence.
            Clr = CColors.m_MFBlau;

            //Aus Datei-Liste nehmen
            foreach (CAuftragListViewItemFile AuftragItem in m_AlleAuftraege)
            {
                if (GehoertZuBereich(AuftragItem.m_JobDatumVon, AuftragItem.m_JobDatumBis, Datum))
                    return true;
            }

            //Aus BstPlaner items nehmen
            CMonatJahr DatumMJ = new CMonatJahr(Datum.Jahr, Datum.Monat);
            // Only months the planner has cached can give a planner match.
            CBstPlanerMonatDoc Doc = m_BstPlaner.FindDoc(DatumMJ);
            
            if (Doc != null)
            {
                List<XmlElementBstPlaner> BstPlaner = Doc.m_XmlData.GetList();
                if(BstPlaner != null)
                {
                    //Die die im Datenserver Planer verplant sind dazutun
                    foreach (XmlElementBstPlaner BstPlanerItem in BstPlaner)
                    {
                        if (!BstPlanerItem.m_IstMobilerAuftrag)
                            continue;
                        if (BstPlanerItem.m_XmlDatum.Value.Compare(Datum) != 0)
                            continue;

                        // The same participation rule as in the list builders decides the mark.
                        if (!BinBeteiligt(BstPlanerItem))
                            continue;

                        return true;
                    }
                }
            }

            // Absences mark the day green, but only when no order matched first and only outside
            // multi-user mode.
            if (ZeigeAbwesenheiten())
            {
                CAbwesenheitenMonatDoc AbwesenheitDoc = m_Abwesenheiten.FindDoc(DatumMJ);
                if (AbwesenheitDoc != null)
                {
                    List<XmlElementAbwesenheit> AbwesenheitList = AbwesenheitDoc.m_XmlData.GetList();
                    if (AbwesenheitList != null)
                    {
                        foreach (XmlElementAbwesenheit Item in AbwesenheitList)
                        {
                            if (Item.m_XmlDatum.Value.Compare(Datum) != 0) continue;

                            Clr = CColors.m_GetGreenColor;
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        //****************************************************************
        //****************************************************************
        //****************************************************************
        //****************************************************************
        //****************************************************************
        //****************************************************************
        public override void AnwendenSortierung(List<CListViewItemFile> Array, CancellationToken cancelToken)
        {
            //*********
            //Macht hier gar nichts
            //*********
        }       
        //****************************************************************
        protected override void AddMenueEintrag_Sortieren()
        {
        }
        //****************************************************************
        protected override IValueConverter CreateListItemNameValueConverter()
        {
            // Returns null, so no converter is used for the item name.
            return null;
        }
        //****************************************************************
        //****************************************************************
        public override CZugangsrechtJobBasedPrg GetZugangsrecht()
        {
            // The order access right; the shortcut checks for the first synchronisation also use
            // it.
            return LibAuftrag.Base.CZugangsrechtAuftrag.Current;
        }
        //****************************************************************
        private CMultiUserLoginView m_MultiUserLoginView;
        /// <summary>
        /// The last login view is kept so a retry can reuse its credentials and its NFC helper can
        /// be finished.
        /// </summary>
        private CMultiUserLoginView m_LastMultiUserLoginView;
        //****************************************************************
        protected override async Task<bool> BehandleMultiUserLogin()
        {
            //Wenn wir vorher drinn waren muss auch der Zwischen-MultiUserLoginView zurück
            if (m_MultiUserLoginView != null)
            {
                // Restores the page content that the login view had replaced, then forgets that
                // view.
                Content = m_MultiUserLoginView.m_OldContent;
                m_MultiUserLoginView = null;
            }

            //Hiermit kommen wir nach OnLoginHandler wieder hier an
            bool bResult = await base.BehandleMultiUserLogin();

            // After a failed login the remembered view is dropped, so the next login form starts
            // empty.
            if(!bResult)
                    m_LastMultiUserLoginView = null;

            return bResult;
        }
        //****************************************************************
        protected override bool ShowMultiUserLogin()
        {
            // Finishes the previous view's NFC helper, if it has one, before a new view is made.
            if(m_LastMultiUserLoginView != null)
                m_LastMultiUserLoginView.NFCHelper?.Done();
            
            m_MultiUserLoginView = new CMultiUserLoginView(this);

            //Wenn ein alter Login da ist, gleich wieder versuchen ohne wieder neu zu fragen
            if (m_LastMultiUserLoginView != null)
            {
                // Copies the previous name and password into the new view, so the login can be
                // retried without asking again.
                m_MultiUserLoginView.m_Login.m_Value = m_LastMultiUserLoginView.m_Login.m_Value;
                m_MultiUserLoginView.m_Password.m_Value = m_LastMultiUserLoginView.m_Password.m_Value;
            }
            
            // The new view becomes the remembered one for the next retry.
            m_LastMultiUserLoginView = m_MultiUserLoginView;

            // Always reports that a login view was set up.
            return true;
        }
        //****************************************************************
        protected override PageKonfigurationBase CreatePageKonfiguration()
        {
            // Supplies the order-specific settings page.
            return new PageKonfigurationAuftrag();
        }
        //****************************************************************
        protected void AnwendenDoAktualisierungInOnAppAppearing(long WarteZeitInMilliSeconds)
        {
            if (m_bDoAktualisierungInOnAppAppearing)
            {
                // Cleared before the timer starts, so one request produces exactly one refresh.
                m_bDoAktualisierungInOnAppAppearing = false;
                // The timer callback returns false, so it fires once after the given delay.
                Device.StartTimer(TimeSpan.FromMilliseconds(WarteZeitInMilliSeconds), () =>
                {
                    OnAktualisieren();                                       
                    return false;
                });
            }
        }
        //****************************************************************
        protected override void OnAppearing()
        {
            // Base appearance handling runs first, then the pending refresh is scheduled.
            base.OnAppearing();

            if (m_bDoAktualisierungInOnAppAppearing)
            {
                // Waits 250 ms before the refresh starts.
                AnwendenDoAktualisierungInOnAppAppearing(250);
            }            
        }
        //****************************************************************
        public override bool ZeigeEnergieSparenIcon()
        {
            // Shows the energy saving icon on this page in every case.
            return true;
        }
        //****************************************************************
    }
}
