/*
 * Planner page that pairs a month grid with a list of planner entries for the grid's current
 * selection. Controls are created once, on the first UpdateUI. AddContent lays them out side by
 * side in landscape or stacked in portrait, then triggers the first list build. Each rebuild shows
 * a progress placeholder, fills the shared entry list on a worker thread through the document, and
 * then rebinds it; grid updates trigger the same rebuild. Tapping an entry runs its Execute, and
 * GoTo with a reference string jumps to a date and opens the matching entry.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex.DocView;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using PlattformSpecific;
using PelbeRen.BstPlaner.Base;
using PelbeRen.Termine.Base;
using PelbeRen.BstPlaner.BstPlanerWidget;
using System.Threading.Tasks;

namespace PelbeRen.BstPlaner.DocView
{
    public class CBstPlanerView : CView
    {
        public CBstPlanerDoc m_BstPlanerDoc;
        /// <summary>
        /// Optional start request, handed to AktualisiereListeUndStarte once and then cleared so a
        /// later layout pass does not repeat it.
        /// </summary>
        private IBstPlanerWidgetStartApplicationWithData m_StartData;


        protected CBstPlanerMonthGridCtrl m_MonthGridCtrl;

        private Frame m_ListParent;
        protected MFListView<CBstPlanerListEntryBase> m_ListCtrl;
        protected CProgressControl m_CtrlProgressContainer;



        /// <summary>
        /// Filled in place by the document on a worker thread; ItemsSource is detached during the
        /// rebuild and reattached afterwards.
        /// </summary>
        private List<CBstPlanerListEntryBase> m_BstPlanerDataListe = new List<CBstPlanerListEntryBase>();

        /// <summary>
        /// Grid selection carried over from the page this one replaced on rotation; UpdateUI
        /// applies it once after the base update and then clears it.
        /// </summary>
        CDoSelDateData m_DoSelDateData;




        public CBstPlanerView(CBstPlanerDoc _Doc, IBstPlanerWidgetStartApplicationWithData _StartData = null) : base(_Doc)
        {
            m_BstPlanerDoc = _Doc;
            m_StartData = _StartData;
            m_AktualisierungDirect = new PelbeRen.BstPlaner.Datenaktualisierung.CAktualisierungDirect_BstPlaner();
        }


        private void CreateCtrls_MonthGridCtrl()
        {
            T_Datum Datum = new T_Datum();
            Datum.SetCurrent();

            // Created only once, so the update handler is subscribed only once however often
            // UpdateUI runs.
            if (m_MonthGridCtrl == null)
            {
                m_MonthGridCtrl = new CBstPlanerMonthGridCtrl(this, Datum);
                m_MonthGridCtrl.m_OnUpdateMonthGridCtrl += OnUpdateMonthGridCtrl;
            }
        }
        void OnUpdateMonthGridCtrl()
        {
            AktualisiereListe();
        }
        void CreateCtrls_ListCtrl()
        {
            // m_ListParent marks that the list, its progress control and the frame have already
            // been built together.
            if (m_ListParent != null)
                return;


            m_ListCtrl = new MFListView<CBstPlanerListEntryBase>();
            m_ListCtrl.HorizontalOptions = LayoutOptions.FillAndExpand;
            m_ListCtrl.VerticalOptions = LayoutOptions.FillAndExpand;
            m_ListCtrl.ItemTemplate = CSimpleListEntry.CreateDataTemplate(LineBreakMode.WordWrap, null, null);
            m_ListCtrl.ItemTapped += OnItemTapped;

            m_CtrlProgressContainer = new CProgressControl(true, "Bitte warten...");

            m_ListParent = new Frame()
            {
                Padding = 0,
                Margin = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            ShowListProgress();
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var Item = (e.Item as CBstPlanerListEntryBase);
            // Rows of other types are ignored; header and holiday rows keep the base Execute,
            // which does nothing.
            Item?.Execute(this);
        }

        void ShowListProgress()
        {
            m_ListParent.Content = m_CtrlProgressContainer.GetMainView();
        }
        void ShowListData()
        {
            m_ListParent.Content = m_ListCtrl;
        }



        void CreateCtrls()
        {
            CreateCtrls_MonthGridCtrl();
            CreateCtrls_ListCtrl();
        }
        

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

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {

            RelativeLayout l = new RelativeLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Constraint constraintLeft = Constraint.RelativeToParent(parent => 0);

            // Landscape splits the width: the grid sits at x 0 and the list at x = width/2, each
            // half as wide and full height, so 800 wide gives 0-400 and 400-800. Portrait splits
            // the height the same way, with the list starting at y = height/2.
            if (bIsHoriz)
            {
                Constraint constraintCenter = Constraint.RelativeToParent(parent => parent.Width / 2);
                Constraint constraintHeight = Constraint.RelativeToParent(parent => parent.Height);

                l.Children.Add(m_MonthGridCtrl, constraintLeft, constraintLeft, constraintCenter, constraintHeight);
                l.Children.Add(m_ListParent, constraintCenter, constraintLeft, constraintCenter, constraintHeight);
            }
            else
            {
                Constraint constraintWidth = Constraint.RelativeToParent(parent => parent.Width);
                Constraint constraintHeight = Constraint.RelativeToParent(parent => parent.Height / 2);


                l.Children.Add(m_MonthGridCtrl, constraintLeft, constraintLeft, constraintWidth, constraintHeight);
                l.Children.Add(m_ListParent, constraintLeft, constraintHeight, constraintWidth, constraintHeight);
            }

            Parent.Children.Add(l);

            var StartData = m_StartData;
            m_StartData = null;
            // The layout is in place before the list build starts, and the start request runs only
            // after the list is filled.
            AktualisiereListeUndStarte(StartData);
        }

        private async void AktualisiereListeUndStarte(IBstPlanerWidgetStartApplicationWithData StartData)
        {
            await AktualisiereListeAsync();
            StartData?.BehandleBstPlanerStart(this);
        }

        async void AktualisiereListe()
        {
            await AktualisiereListeAsync();
        }

        private async Task AktualisiereListeAsync()
        {
            // The list is unbound and the progress view shown before the rebuild, so the control
            // never displays the list while it is being refilled.
            m_ListCtrl.ItemsSource = null;
            ShowListProgress();


            await BuildListData();

            m_ListCtrl.ItemsSource = m_BstPlanerDataListe;
            ShowListData();
        }


        public async void GoTo(string RefData)
        {
            T_Datum Datum = new T_Datum();
            bool bValid = false;

            if (RefData != null && RefData.Length >= 8)
            {
                bValid = true;
                // RefData starts with YYYYMMDD, e.g. 20240315 gives 2024, 3 and 15. Each parse
                // runs only if the previous step succeeded, and the date must then pass IsValid.
                bValid = bValid && int.TryParse(RefData.Substring(0, 4), out Datum.Jahr);
                bValid = bValid && int.TryParse(RefData.Substring(4, 2), out Datum.Monat);
                bValid = bValid && int.TryParse(RefData.Substring(6, 2), out Datum.Tag);
                bValid = bValid && Datum.IsValid();
            }


            if (bValid)
            {
                await GoTo(Datum);

                // After the rebuild, the first list row whose reference equals the whole RefData
                // string is executed; with no match or an invalid date, nothing happens.
                foreach (var it in m_BstPlanerDataListe)
                {
                    if (it is CBstPlanerListEntry)
                    {
                        var e = (it as CBstPlanerListEntry);
                        if (e.m_Data.GetItemRefData().Equals(RefData))
                        {
                            e.Execute(this);
                            return;
                        }
                    }
                }
            }

        }


        public Task GoTo(T_Datum Datum)
        {
            m_MonthGridCtrl.GoTo(Datum);
            // Returns the base ShowData task so callers can wait for the reload.
            return ShowData();
        }


        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            AddShortcutImageButton("Heute.png", OnHeute);
        }

        public void OnHeute()
        {
            // The returned task is not awaited.
            GoTo(T_Datum.Now);
        }

        public T_Datum m_SelectionStart => m_MonthGridCtrl.m_SelectionStart;
        public T_Datum m_SelectionEnde => m_MonthGridCtrl.m_SelectionEnde;
        public T_Datum m_CurrentDatum => m_MonthGridCtrl.m_CurrentDatum;



        async Task BuildListData()
        {
            // Task.Run moves the document's list build off the UI thread, using the grid's
            // selection range.
            await Task.Run(async () =>
            {
                await m_BstPlanerDoc.BuildBstPlanerDataListe(this, m_BstPlanerDataListe, m_SelectionStart, m_SelectionEnde, true);
            });
        }


        protected override Task<CSuccessResult> ReopenCurrentDocument()
        {
            // Instead of reopening a file, this clears the document cache and refreshes the grid,
            // reporting success at once.
            m_BstPlanerDoc.ClearCache();
            m_MonthGridCtrl.UpdateMonthGridCtrl();
            return Task.FromResult(CSuccessResult.OK());
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropBstPlaner;
        }

        protected override bool BehandleOrientationChange()
        {
            return true;
        }
        protected override async void OnBehandleOrientationChange()
        {
            // Rotation builds a fresh view that carries the grid selection and opens it. It then
            // removes this page from the navigation stack so it does not stay behind the new one.
            var NewPage = m_BstPlanerDoc.CreateBstPlanerView();
            NewPage.m_DoSelDateData = m_MonthGridCtrl.GetDataForDoSelDate();
            await StartNewPage(NewPage, false);
            Navigation.RemovePage(this);
        }


        protected override void LadeDaten_CanBlock()
        {
            // Blocks until the document cache is ensured, starting from the current month with the
            // further arguments passed as given; the outer wait covers the single inner task.
            Task.WhenAll(new List<Task>()
            {
                Task.Run(() =>
                {
                    DateTime d = DateTime.Now;
                    m_BstPlanerDoc.EnsureCache(new CMonatJahr(d.Year, d.Month), 2, true).Wait();

                }),
            }).Wait();
        }

        public override string GetPageSubTitle()
        {
            return "Baustellenplaner";
        }
    }
}
