/*
 * Shows a month grid and a list of the appointments in the grid's selected range, and refreshes
 * the list when the grid reports an update, a filter button is pressed or the document is
 * reopened. UpdateUI creates both controls once, and AddContent lays them out and starts the first
 * refresh, so the controls must exist before any refresh runs. AktualisiereListe awaits
 * BuildListData, which fills m_TerminDataListe from the document on a worker thread, and then
 * hands the list control a copy. bInReopenDocument stops building during a reopen, and
 * m_DoSelDateData carries the grid selection into a view created after an orientation change.
 */
using SysaLin;
using PelbeRen.CalendarFromOS;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.Datenaktualisierung;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;

namespace PelbeRen.Termine.DocView
{
    /// <summary>
    /// The view passes itself to CMonthYearListHelper as IMonthYearListHelper; IsMonthView, GetPage
    /// and CreateOtherView below answer that helper.
    /// </summary>
    public class CTerminView : CView, IMonthYearListHelper
    {
        /// <summary>
        /// Refilled in place by BuildListData on a worker thread; AktualisiereListe gives the list
        /// control a copy, so the control never holds the list that the next build rewrites.
        /// </summary>
        public CTerminListe m_TerminDataListe = new CTerminListe();
        public CTerminDoc   m_TerminDoc;
        public String CurrentSuchbegriff;

        /// <summary>
        /// Consumed once in AddContent and then set to null, so only the first layout runs
        /// BehandleTerminStart.
        /// </summary>
        private ITerminWidgetStartApplicationWithData   m_StartData;

        protected CMonthGridCtrl        m_MonthGridCtrl;
        protected MFListViewMitSuche_Termin m_ListCtrl;

        private CShortcutImage                  m_BtnIchFilter;
        private CShortcutImage                  m_BtnAlleFilter;

        protected CMonthYearListHelper          m_MonthYearListHelper;
        private CDoSelDateData                  m_DoSelDateData;
        /// <summary>
        /// While true, BuildListData returns at once, so no refresh started during
        /// ReopenCurrentDocument reads the cache while it is being cleared and reloaded.
        /// </summary>
        private bool                            bInReopenDocument;

        public CTerminView(CTerminDoc _Doc, ITerminWidgetStartApplicationWithData _StartData = null )
            : base (_Doc)
        {
            m_MonthYearListHelper = new CMonthYearListHelper(this);
            m_TerminDoc = _Doc;
            m_StartData = _StartData;
            m_AktualisierungDirect = new CAktualisierungDirect_Termin();
        }

        override protected int GetCountNotSync()
        {
            return m_TerminDoc.GetCountNotSync();
        }

        override protected async void OnShowNotSync()
        {
            await StartNewPage(new CTerminView_NotSync(this), true);
        }

        /// <summary>
        /// Lets only the first completed refresh decide m_bAlwaysShowSearch, from the data loaded
        /// at that point.
        /// </summary>
        private bool m_bFirstCallAktualisiereListe = true;

        /// <summary>
        /// The grid starts on today's date and is created only once; a later call keeps the
        /// existing control and its selection, and the handler is attached only at creation, so it
        /// is never added twice.
        /// </summary>
        private void CreateCtrls_MonthGridCtrl()
        {
            T_Datum currentDate = new T_Datum();
            currentDate.SetCurrent();
            if (m_MonthGridCtrl == null)
            {
                m_MonthGridCtrl = new CMonthGridCtrl(this, currentDate);
                m_MonthGridCtrl.m_OnUpdateMonthGridCtrl += new Action(OnUpdateMonthGridCtrl);
            }
        }

        private void OnUpdateMonthGridCtrl()
        {
            AktualisiereListe();
        }

        protected virtual bool BenoetigeSuchenContainer()
        {
            return false;
        }

        /// <summary>
        /// The null guard also keeps ItemTapped from being subscribed twice; the list shows
        /// progress until AktualisiereListe delivers the first data.
        /// </summary>
        protected virtual void CreateCtrls_ListCtrl()
        {
            if (m_ListCtrl != null)
                return;

            m_ListCtrl = new MFListViewMitSuche_Termin(this);
            m_ListCtrl.HorizontalOptions = LayoutOptions.FillAndExpand;
            m_ListCtrl.VerticalOptions = LayoutOptions.FillAndExpand;
            m_ListCtrl.ItemTemplate = CSimpleListEntry_FormatedText.CreateDataTemplate(LineBreakMode.WordWrap, null);
            m_ListCtrl.ItemTapped += new EventHandler<ItemTappedEventArgs>(OnItemTapped);
            m_ListCtrl.m_bBenoetigeSuchenContainer = BenoetigeSuchenContainer();
            ShowListProgress();
        }

        /// <summary>
        /// A tapped item that is not a CTerminListEntryBase is ignored.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (e.Item as CTerminListEntryBase)?.Execute(this);
        }

        private void ShowListProgress ()
        {
            m_ListCtrl.ShowProgress();
        }

        private void ShowListData ()
        {
            m_ListCtrl.ShowListView();
        }
 
        private void CreateCtrls()
        {
            CreateCtrls_MonthGridCtrl();
            CreateCtrls_ListCtrl();
        }
 
        /// <summary>
        /// The controls are created before base.UpdateUI so that they exist for the layout; the
        /// grid's touch effect is removed while the base rebuilds and added again afterwards. A
        /// selection carried over from the previous view is applied once and then dropped.
        /// </summary>
        protected override void UpdateUI()
        {
            CreateCtrls();
            m_MonthGridCtrl.RemoveTouchEffekt();
            base.UpdateUI();
            m_MonthGridCtrl.AddTouchEffekt();

             if (m_DoSelDateData != null)
            {
                m_MonthGridCtrl.UpdateSelectionFrom(m_DoSelDateData);
                m_DoSelDateData = null;
            }
       }

        /// <summary>
        /// Horizontal: the grid takes the left half and the list the right half, both at full
        /// height; for a 800 by 400 parent both are 400 wide and 400 high, with the list starting
        /// at x 400. Vertical: the grid takes the top half and the list the bottom half, both at
        /// full width.
        /// </summary>
        protected virtual void AddContent_MainGridCtrl(bool bIsHoriz, StackLayout Parent)
        {
            RelativeLayout View = new RelativeLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

            Constraint touch0 = Constraint.RelativeToParent((parent) => { return 0; });

            if (bIsHoriz)
            {
                Constraint half = Constraint.RelativeToParent((parent) => { return parent.Width / 2; });
                Constraint full = Constraint.RelativeToParent((parent) => { return parent.Height; });

                View.Children.Add(m_MonthGridCtrl, touch0, touch0, half, full);
                View.Children.Add(m_ListCtrl, half, touch0, half, full);
            }
            else
            {
                Constraint full = Constraint.RelativeToParent((parent) => { return parent.Width; });
                Constraint half = Constraint.RelativeToParent((parent) => { return parent.Height / 2; });

                View.Children.Add(m_MonthGridCtrl, touch0, touch0, full, half);
                View.Children.Add(m_ListCtrl, touch0, half, full, half);
            }

            Parent.Children.Add(View);
        }

        /// <summary>
        /// Layout comes first because the refresh and the start data both work on the controls
        /// placed here.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            AddContent_MainGridCtrl(bIsHoriz, Parent);
            AktualisiereListe();
            if (m_StartData != null)
                m_StartData.BehandleTerminStart(this);
            m_StartData = null;
        }

        internal Task OnLoeschen_DataUpdateAtServer(XmlElementTerminUpdateAtServerItem Item)
        {
            return m_TerminDoc.OnLoeschen_DataUpdateAtServer(Item);
        }

        /// <summary>
        /// async void, so callers do not wait for the list. The old items are removed and progress
        /// is shown before the build starts. While bInReopenDocument is set, the build returns at
        /// once and the previous contents of m_TerminDataListe are shown again.
        /// </summary>
        private async void AktualisiereListe()
        {
            m_ListCtrl.ItemsSource = null;
            ShowListProgress();

            await BuildListData();

            CTerminListe tmp = new CTerminListe();
            tmp.AddRange(m_TerminDataListe);

            m_ListCtrl.SetGesamtArray(tmp, null);

            if (m_bFirstCallAktualisiereListe)
            {
                m_bFirstCallAktualisiereListe = false;
                m_ListCtrl.m_bAlwaysShowSearch = m_ListCtrl.BenoetigeSuchenContainer();
            }
            ShowListData();
        }
 
        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();

            // The add button appears only for users with the right to create new appointments.
            if (CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeNeuanlageZugang)
            {
                AddShortcutImageButton("plus.png", OnNeu);
            }
            AddShortcutImageButton("Heute.png", OnHeute);

            // Both filter buttons exist only here, and UpdateIchAlleFilter uses them, so
            // OnIchFilter is only reachable through these buttons.
            if (StammdatenIchFilter.HabeIchFilter_Termin())
            {
                m_BtnIchFilter = AddShortcutImageButton("ich.png", () => { OnIchFilter(true); });
                m_BtnAlleFilter = AddShortcutImageButton("alle.png", () => { OnIchFilter(false); });
                UpdateIchAlleFilter();
            }

            m_MonthYearListHelper.AddShortcutMenueEintraege();
        }

        protected override void AddMenueEintraege()
        {
            if (CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeNeuanlageZugang)
            {
                AddMenuButton("Freihalten", OnFreihalten);
            }
            if (CCalendarFromOSAccess.HasCalendarFromOSAccess())
            {
                AddMenuButton(CCalendarFromOSAccess.GetName(), OnCalendarFromOS);
            }
            AddMenuButton("Erinnerungen", async () => await StartNewPage(new Pages.PageShowReminder(CTerminErinnerungTrace.Current), true));
        }

        /// <summary>
        /// Exactly one of the two buttons is shown selected, following
        /// StammdatenIchFilter.m_bNurMeineTermine.
        /// </summary>
        private void UpdateIchAlleFilter()
        {
            m_BtnIchFilter.ShowSelected(StammdatenIchFilter.m_bNurMeineTermine);
            m_BtnAlleFilter.ShowSelected(!StammdatenIchFilter.m_bNurMeineTermine);
        }

        /// <summary>
        /// The new value is stored before the refresh, so BuildListData, which applies the filter
        /// through BeachteIchFilter, already sees it.
        /// </summary>
        private void OnIchFilter(bool bIchFilter)
        {
            StammdatenIchFilter.m_bNurMeineTermine = bIchFilter;
            UpdateIchAlleFilter();
            AktualisiereListe();
        }
 
        private async void OnNeu()
        {
            await StartNewPage(new CTerminView_CreateNewTermin(m_TerminDoc), true);
        }

        //Kommt von CErinnerungAusschaltenData
        public async void ErinnerungAusschalten(CErinnerungAusschaltenData m_Data)
        {
            // m_Datum must be exactly 10 characters with day at positions 0-1, month at 3-4 and
            // year at 6-9; the separators are not checked, and every part must parse and form a
            // valid date.
            T_Datum goToDatum = new T_Datum();
            Boolean  bDatumOk = false;
            if (m_Data.m_Datum != null && m_Data.m_Datum.Length == 10)
            {
                bDatumOk = true;
                bDatumOk = bDatumOk && Int32.TryParse(m_Data.m_Datum.Substring(0, 2), out goToDatum.Tag);
                bDatumOk = bDatumOk && Int32.TryParse(m_Data.m_Datum.Substring(3, 2), out goToDatum.Monat);
                bDatumOk = bDatumOk && Int32.TryParse(m_Data.m_Datum.Substring(6, 4), out goToDatum.Jahr);
                bDatumOk = bDatumOk && goToDatum.IsValid();
            }
            if (bDatumOk)
            {
                await GoTo(goToDatum);
                // With this connection type the view only moves to the date and switches no
                // reminder off.
                if (CZugangsdaten.IstVerbindungsTypMobilKonverter)
                    return;
                // m_TerminDataListe may still hold the day shown before GoTo and is refilled on a worker
                // thread, so the appointments of the date are listed here on their own (without the "ich" filter).
                CTerminListe TermineAmDatum = new CTerminListe();
                // The false argument lists the day's appointments without the filter, so a
                // reminder for another user's appointment is still found.
                await m_TerminDoc.BuildTerminDataListe(this, TermineAmDatum, goToDatum, goToDatum, false);
                foreach (CTerminListEntryBase b in TermineAmDatum)
                {
                    if (b is CTerminListEntry)
                    {
                        CTerminListEntry a = b as CTerminListEntry;

                        CErinnerungsItem Item = new CErinnerungsItem(a.m_Data);
                        // An entry matches only if GUID, date, time, occasion and participants all
                        // equal the request, compared as strings ignoring case. The loop does not
                        // stop at a match, so every matching entry has its reminder switched off.
                        if (CCompare.CompareNoCase(Item.m_XmlGuid.Value, m_Data.m_GUID) == 0 &&
                            CCompare.CompareNoCase(Item.m_XmlDatum.Value.ToString(), m_Data.m_Datum) == 0 &&
                            CCompare.CompareNoCase(Item.m_XmlZeit.Value.ToString(), m_Data.m_Zeit) == 0 &&
                            CCompare.CompareNoCase(Item.m_XmlAnlass.Value, m_Data.m_Anlass) == 0 &&
                            CCompare.CompareNoCase(Item.m_XmlBeteiligte.Value, m_Data.m_Beteiligte) == 0
                            )
                        {
                            ErinnerungAusschalten(a.m_Data);
                        }
                    }
                }
            }
        }

        public async void GoTo(String RefData)
        {
            T_Datum goToDatum = new T_Datum();
            Boolean bDatumOk  = false;
            // RefData must start with eight digits: year at positions 0-3, month at 4-5 and day at
            // 6-7; any further characters are allowed and are kept for the exact comparison below.
            if (RefData != null && RefData.Length >= 8)
            {
                bDatumOk = true;
                bDatumOk = bDatumOk && Int32.TryParse(RefData.Substring(0, 4), out goToDatum.Jahr);
                bDatumOk = bDatumOk && Int32.TryParse(RefData.Substring(4, 2), out goToDatum.Monat);
                bDatumOk = bDatumOk && Int32.TryParse(RefData.Substring(6, 2), out goToDatum.Tag);
                bDatumOk = bDatumOk && goToDatum.IsValid();
            }

            if (bDatumOk)
            {
                // GoTo moves the grid synchronously, so GetSelectionStart and GetSelectionEnde
                // below already return the new selection.
                await GoTo(goToDatum);

                CTerminListe liste = new CTerminListe();
                await Task.Run(async () =>
                {
                    await m_TerminDoc.BuildTerminDataListe(this, liste, GetSelectionStart(), GetSelectionEnde(), BeachteIchFilter());
                } );

                foreach (CTerminListEntryBase b in liste)
                {
                    if (b is CTerminListEntry)
                    {
                        CTerminListEntry a = b as CTerminListEntry;
                        // The comparison is exact and case-sensitive; only the first matching
                        // entry is opened, because of the break.
                        if (a.m_Data.GetItemRefData().Equals(RefData))
                        {
                            a.Execute(this);
                            break;
                        }
                    }
                }
            }
         }

        /// <summary>
        /// Entries without a reminder are left alone. Otherwise a copy without the reminder is
        /// saved over the old entry through OnNewItemMain, and the update is then applied on app
        /// appearing.
        /// </summary>
        private async void ErinnerungAusschalten(XmlElementTermin Termin)
        {
            if ( !Termin.m_XmlErinnerung.Value )
                return;

            XmlElementTermin NewTermin = XmlElementTermin.MakeCopyOhneErinnerung(Termin);

            await m_TerminDoc.OnNewItemMain(Termin, NewTermin, true);

            AnwendenDoAktualisierungInOnAppAppearing(0);
        }

        /// <summary>
        /// The grid moves synchronously; the completed task only lets callers await this like the
        /// other navigation steps.
        /// </summary>
        public Task GoTo(T_Datum Datum)
        {
                m_MonthGridCtrl.GoTo(Datum);
            return Task.FromResult<Boolean>(true);
        }

        public void OnHeute ()
        {
            GoTo (T_Datum.Now);
        }

        private async void OnFreihalten()
        {
            await StartNewPage(new CTerminView_CreateNewFreihalten(m_TerminDoc), true);
        }

        /// <summary>
        /// These properties read the grid directly and are only usable once CreateCtrls has created
        /// it.
        /// </summary>
        public T_Datum m_SelectionStart
        {
            get { return m_MonthGridCtrl.m_SelectionStart; }
        }

        public T_Datum m_SelectionEnde
        {
            get { return m_MonthGridCtrl.m_SelectionEnde; }
        }

        public T_Datum m_CurrentDatum
        {
            get { return m_MonthGridCtrl.m_CurrentDatum; }
        }

        /// <summary>
        /// GetSelectionStart, GetSelectionEnde and BeachteIchFilter set the range and the filter
        /// for BuildListData and GoTo(String); a subclass can override them to list another range
        /// or to ignore the filter.
        /// </summary>
        protected virtual T_Datum GetSelectionStart()
        {
            return m_SelectionStart;
        }

        protected virtual T_Datum GetSelectionEnde()
        {
            return m_SelectionEnde;
        }

        protected virtual Boolean BeachteIchFilter()
        {
            return true;
        }

        /// <summary>
        /// The document query runs on a worker thread so that the UI thread stays free while the
        /// range is read.
        /// </summary>
        public async Task BuildListData()
        {
            if (bInReopenDocument)
            {
                return;
            }
            await Task.Run(async () =>
            {
                await m_TerminDoc.BuildTerminDataListe(this, m_TerminDataListe, GetSelectionStart(), GetSelectionEnde(), BeachteIchFilter());
            } );
        }

        /// <summary>
        /// Blocks with Wait while the cache around the current month is filled and the pending
        /// updates are applied, which this override is allowed to do.
        /// </summary>
        protected override void LadeDaten_CanBlock()
        {
            DateTime today = DateTime.Now;
            m_TerminDoc.EnsureCache( new CMonatJahr ( today.Year, today.Month), 2).Wait();
            m_TerminDoc.UpdateTerminDocPendingUpdateData().Wait();
        }

        /// <summary>
        /// Order matters: pending data is reloaded before the cache is cleared and the grid
        /// redrawn, and the flag is reset before AktualisiereListe, because BuildListData would
        /// otherwise skip building and show the old list.
        /// </summary>
        protected override async Task<CSuccessResult> ReopenCurrentDocument()
        {
            bInReopenDocument = true;
            m_TerminDoc.ClearPendingUpdateData();
            await m_TerminDoc.UpdateTerminDocPendingUpdateData();
            m_TerminDoc.ClearCache();
            m_MonthGridCtrl.UpdateMonthGridCtrl();
            bInReopenDocument = false;
            AktualisiereListe();
            return CSuccessResult.OK();
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropTermin;
        }

        protected override Boolean BehandleOrientationChange()
        {
            return true;
        }

        /// <summary>
        /// The layout is rebuilt as a new view from the document; the grid selection goes along
        /// through m_DoSelDateData, which the new view applies in UpdateUI, and this page is
        /// removed once the new one has been shown.
        /// </summary>
        protected override async void OnBehandleOrientationChange()
        {
            CTerminView View = m_TerminDoc.CreateTerminView();

            View.m_DoSelDateData = m_MonthGridCtrl.GetDataForDoSelDate();

            await StartNewPage(View, false);

            Navigation.RemovePage(this);
        }

        public override string GetPageSubTitle()
        {
            return "Planer";
        }

        public virtual bool IsMonthView()
        {
            return true;
        }

        public virtual PageBaseWithProgress GetPage()
        {
            return this;
        }

        /// <summary>
        /// Switches from the month view to a year list built on a new document that is created with
        /// null.
        /// </summary>
        public virtual PageBaseWithProgress CreateOtherView()
        {
            CTerminDoc_JahresListe Doc = new CTerminDoc_JahresListe(null);
            return Doc.CreateView_JahresListe();
        }

        /// <summary>
        /// The task is not awaited; the menu action returns once the page is requested.
        /// </summary>
        private void OnCalendarFromOS()
        {
            StartNewPage(new PelbeRen.CalendarFromOS.PageCalendarFromOS(), true);
        }
    }
}
