/*
 * Shows the absence planner: a month grid with holidays, and beside or below it the absences on
 * the days selected in the grid. Before display, the view loads the two months on either side of
 * the current month and creates the holiday manager. Every grid update calls AktualisiereListe,
 * which swaps the list for a progress indicator, builds the rows off the UI thread through
 * CAbwesenheitenDoc.BuildAbwesenheitenDataListe, and then shows them. Rows are headings, holidays
 * or absences, depending on which constructor made them. Only absence rows carry a document and an
 * item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Extentions;
using ObbeNex.Pages;
using PelbeRen.Abwesenheiten.Datenaktualisierung;
using PelbeRen.Abwesenheiten.Pages;
using PelbeRen.Abwesenheiten.XMLElement;
using PelbeRen.Termine.Base;
using SysaLin;
using Xamarin.Forms;

namespace PelbeRen.Abwesenheiten.DocView
{
    /// <summary>
    /// A row of the absence list: a day heading, a holiday, or an absence (time range, type,
    /// person) that opens its details when tapped.
    /// </summary>
    public class CAbwesenheitenListEntry : CSimpleListEntry
    {
        /// <summary>
        /// The text is built once in the constructor; GetText just returns it.
        /// </summary>
        readonly string m_Text;
        public readonly CAbwesenheitenDoc m_Doc;
        /// <summary>
        /// This is null for heading and holiday rows, and Execute uses that to ignore taps on them.
        /// </summary>
        public readonly XmlElementAbwesenheit m_Item;

        public CAbwesenheitenListEntry(T_Datum Datum)
        {
            // The heading is the weekday's short text, a space, then the date's string form.
            m_Text = Datum.GetWochentagKurztext() + " " + Datum;
        }

        public CAbwesenheitenListEntry(string Feiertag)
        {
            m_Text = Feiertag;
        }

        public CAbwesenheitenListEntry(CAbwesenheitenDoc _Doc, XmlElementAbwesenheit _Item)
        {
            m_Doc = _Doc;
            m_Item = _Item;
            // The row shows the time range, type and person name in that order. For an absence
            // without times, the time range part is empty.
            m_Text = new StringBuilder().AppendText(_Item.GetZeitbereichAlsText(), " ").AppendText(_Item.GetTypAlsText(), " ").AppendText(_Item.GetPersonalAlsText(), " ").ToString();
        }

        protected override string GetText()
        {
            return m_Text;
        }

        public async Task Execute(CAbwesenheitenView View)
        {
            if (m_Item != null)
                await View.StartNewPage(new PageAbwesenheitenContent(View, m_Doc, m_Item), true);
        }
    }

    /// <summary>
    /// The absence list with a progress indicator in its place while the list is built.
    /// </summary>
    public class CAbwesenheitenListCtrl : MFListView<CAbwesenheitenListEntry>
    {
        readonly CAbwesenheitenView m_View;
        /// <summary>
        /// While the list is being built, this is shown in the list's place.
        /// </summary>
        readonly CProgressControl m_Progress = new CProgressControl(true, "Bitte warten...");
        /// <summary>
        /// This container is the part placed in the page. Its content switches between the progress
        /// view and the list control, so the list control never sits in the layout directly.
        /// </summary>
        readonly ContentView m_Parent = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

        public CAbwesenheitenListCtrl(CAbwesenheitenView _View)
        {
            m_View = _View;
            ItemTemplate = CSimpleListEntry.CreateDataTemplate();
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // The control starts in the progress state and stays there until the first ShowData.
            ShowProgress();
        }

        protected override async void Execute(CAbwesenheitenListEntry Item)
        {
            await Item.Execute(m_View);
        }

        public void ShowProgress()
        {
            m_Parent.Content = m_Progress.GetMainView();
        }

        public void ShowData(List<CAbwesenheitenListEntry> Liste)
        {
            // The rows are set before the list becomes visible, so it never shows old rows.
            SetGesamtArray(Liste);
            m_Parent.Content = this;
        }

        /// <summary>
        /// Callers must add this container rather than the list control, because the list is
        /// swapped in and out of it.
        /// </summary>
        public View GetMainView()
        {
            return m_Parent;
        }

        public void AddTo(Layout<View> Parent)
        {
            Parent.Children.Add(m_Parent);
        }
    }

    /// <summary>
    /// Month grid whose holidays come from the absence document.
    /// </summary>
    public class CAbwesenheitenMonthGridCtrl : CMonthGridCtrlMitFeiertagVerwaltung
    {
        readonly CAbwesenheitenView m_View;

        public CAbwesenheitenMonthGridCtrl(CAbwesenheitenView _View, T_Datum _Datum) : base(_View, _Datum)
        {
            m_View = _View;
        }

        protected override CFeiertagVerwaltung GetFeiertagVerwaltung()
        {
            // This is null until the document's EnsureCache has run with holidays and created the
            // holiday manager.
            return m_View?.m_AbwesenheitenDoc?.m_FeiertagVerwaltung;
        }
    }

    /// <summary>
    /// The absence planner: the month grid and the absences of the selected days; the menu opens
    /// the yearly overview per person and type.
    /// </summary>
    public class CAbwesenheitenView : CView
    {
        public CAbwesenheitenDoc m_AbwesenheitenDoc;
        protected CAbwesenheitenMonthGridCtrl m_MonthGridCtrl;
        protected CAbwesenheitenListCtrl m_ListCtrl;
        /// <summary>
        /// One list is reused for every rebuild. BuildAbwesenheitenDataListeFrom clears it first,
        /// so its rows are replaced each time.
        /// </summary>
        protected List<CAbwesenheitenListEntry> m_AbwesenheitenDataListe = new List<CAbwesenheitenListEntry>();

        public CAbwesenheitenView(CAbwesenheitenDoc _Doc) : base(_Doc)
        {
            m_AbwesenheitenDoc = _Doc;
            m_ListCtrl = new CAbwesenheitenListCtrl(this);
            m_AktualisierungDirect = new CAktualisierungDirect_Abwesenheiten();
        }

        public override string GetPageSubTitle()
        {
            return "Abwesenheiten";
        }

        /// <summary>
        /// Loads the months around today and the holidays.
        /// </summary>
        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            DateTime d = DateTime.Now;
            // The cache task is waited on synchronously. For example, in May the months March
            // through July are loaded, along with the holidays.
            m_AbwesenheitenDoc.EnsureCache(new CMonatJahr(d.Year, d.Month), 2, true).Wait();
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            AddContent_MainGridCtrl(bIsHoriz, Parent);
            // The list for the grid's current selection is built as soon as the content is laid
            // out.
            AktualisiereListe();
        }

        /// <summary>
        /// Month grid and list side by side in landscape, one above the other in portrait.
        /// </summary>
        protected virtual void AddContent_MainGridCtrl(bool bIsHoriz, StackLayout Parent)
        {
            // The grid is created only once, so the handler is subscribed once and the selection
            // is kept when the content is laid out again.
            if (m_MonthGridCtrl == null)
            {
                m_MonthGridCtrl = new CAbwesenheitenMonthGridCtrl(this, T_Datum.Now);
                m_MonthGridCtrl.m_OnUpdateMonthGridCtrl += AktualisiereListe;
            }
            var Layout = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            if (bIsHoriz)
            {
                Layout.ColumnDefinitions.Add(new ColumnDefinition());
                Layout.ColumnDefinitions.Add(new ColumnDefinition());
                Layout.Children.Add(m_MonthGridCtrl, 0, 0);
                Layout.Children.Add(m_ListCtrl.GetMainView(), 1, 0);
            }
            else
            {
                Layout.RowDefinitions.Add(new RowDefinition());
                Layout.RowDefinitions.Add(new RowDefinition());
                Layout.Children.Add(m_MonthGridCtrl, 0, 0);
                Layout.Children.Add(m_ListCtrl.GetMainView(), 0, 1);
            }
            Parent.Children.Add(Layout);
        }

        async void AktualisiereListe()
        {
            // The progress view comes first, so no stale rows are visible while the new ones are
            // built.
            m_ListCtrl.ShowProgress();
            await BuildListData();
            m_ListCtrl.ShowData(m_AbwesenheitenDataListe);
        }

        /// <summary>
        /// Builds the rows of the selected days off the UI thread.
        /// </summary>
        protected virtual Task BuildListData()
        {
            // Task.Run with an async lambda returns a task that finishes only after the whole list
            // is built. The selection start and end are read when the task runs.
            return Task.Run(() => m_AbwesenheitenDoc.BuildAbwesenheitenDataListe(m_AbwesenheitenDataListe, m_MonthGridCtrl.m_SelectionStart, m_MonthGridCtrl.m_SelectionEnde));
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            // Before the grid exists, the shortcut does nothing.
            AddShortcutImageButton("Heute.png", () => m_MonthGridCtrl?.GoTo(T_Datum.Now));
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            AddMenuButton("Überblick", async () => await StartNewPage(new UeberblickAbwesenheitenPage(m_AbwesenheitenDoc), true));
        }

        /// <summary>
        /// After an update the months are read again and the list rebuilt.
        /// </summary>
        protected override Task<CSuccessResult> ReopenCurrentDocument()
        {
            // Every loaded month is dropped, so the next EnsureCache calls read the month files
            // from disk again; the holiday manager stays.
            m_AbwesenheitenDoc.ClearCache();
            m_MonthGridCtrl?.UpdateMonthGridCtrl();
            // No document file is reopened here, so the result is always OK.
            return Task.FromResult(CSuccessResult.OK());
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropAbwesenheiten;
        }
    }
}
