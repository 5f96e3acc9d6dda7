/*
 * Shows a given list of items in a searchable list view and runs Execute on a tap. The list view
 * is created on first access and wired to the items, the filter, Execute and the items-source
 * event. OnFirstEnterPage then adds the search field, the row template and an info line, and runs
 * the first search. Each search first asks HabeDatenGeladen; on failure it shows an empty list and
 * the error message, otherwise the list view filters the items through AnwendenZusatzfilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObbeNex.Base;
using ObbeNex.Controls;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// A list tab with a search field: it shows the given items that match the search text
    /// (IMatchSuchbegriff items) and the subclass's extra filter; a tap runs Execute.
    /// </summary>
    public abstract class CTabHeaderCtrlItem_ListeMitZeitstempel<T> : CTabHeaderCtrlItem
    {
        protected PageBaseWithProgress m_Parent;
        protected CSuchenContainer m_SuchenContainer;
        readonly Label m_LblInfo = CCommon.CreateTextLabel("");
        /// <summary>
        /// Never null: the constructor and SetData replace null with an empty list.
        /// </summary>
        List<T> m_Data;
        MFListViewMitSuche<T> _ListView;

        protected CTabHeaderCtrlItem_ListeMitZeitstempel(PageBaseWithProgress _Parent, List<T> _Data, string _Name = "Liste", string _IconID = null) : base(_Name, _IconID)
        {
            m_Parent = _Parent;
            m_Data = _Data ?? new List<T>();
        }

        protected abstract DataTemplate CreateDataTemplate();
        protected abstract void Execute(T Item);

        protected virtual CSuccessResult HabeDatenGeladen() { return CSuccessResult.OK(); }

        protected virtual string GetTextEmptyList() { return "Keine Einträge vorhanden."; }

        protected virtual MFListViewMitSuche<T> CreateListViewMitSuche()
        {
            return new MFListViewMitSuche<T> { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        /// <summary>
        /// An earlier access, e.g. through GetListView, creates and wires the list view, so a
        /// subclass can set its initial filter or search flag before OnFirstEnterPage reads them.
        /// The null check keeps the handler from being added twice.
        /// </summary>
        protected MFListViewMitSuche<T> m_ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = CreateListViewMitSuche();
                    _ListView.m_GesamtArray = m_Data;
                    _ListView.m_Filter = AnwendenZusatzfilter;
                    _ListView.m_OnExecute = Execute;
                    _ListView.OnItemsSourceChange += OnListViewItemsSourceChange;
                }
                return _ListView;
            }
        }

        public MFListViewMitSuche<T> GetListView() { return m_ListView; }

        /// <summary>Replaces the items (e.g. after the document was saved) and searches again.</summary>
        public void SetData(List<T> _Data)
        {
            m_Data = _Data ?? new List<T>();
            m_ListView.m_GesamtArray = m_Data;
            // Before the tab is first entered m_Content is null, and OnFirstEnterPage runs the
            // search instead.
            if (m_Content != null)
                StarteSuche();
        }

        public override void OnFirstEnterPage()
        {
            base.OnFirstEnterPage();
            m_SuchenContainer = new CSuchenContainer(StarteSuche, m_ListView.m_InitialerFilter);
            View Suche = m_SuchenContainer.GetMainView();
            // The search field is shown only when the list view asks for it and T implements
            // IMatchSuchbegriff, because only such items are matched against the text.
            Suche.IsVisible = m_ListView.m_bBenoetigeSuchenContainer && typeof(IMatchSuchbegriff).IsAssignableFrom(typeof(T));
            m_ListView.ItemTemplate = CreateDataTemplate();
            m_Content = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Children = { Suche, m_LblInfo, m_ListView } };
            StarteSuche();
        }

        public void StarteSuche()
        {
            CSuccessResult Res = HabeDatenGeladen();
            if (!CSuccessResult.Success(Res))
            {
                m_ListView.SetGesamtArray(new List<T>());
                m_LblInfo.Text = CSuccessResult.GetFehlermeldung(Res);
                m_LblInfo.IsVisible = true;
                return;
            }
            m_ListView.StarteSuche();
        }

        /// <summary>Keeps the items that match the search text.</summary>
        protected virtual List<T> AnwendenZusatzfilter(List<T> Array, CancellationToken cancelToken)
        {
            // Before OnFirstEnterPage there is no search container, and the search text counts as
            // empty.
            string Suchbegriff = m_SuchenContainer?.GetSuchbegriff() ?? "";
            // Items that are not IMatchSuchbegriff always pass, so a list of plain strings shows
            // every entry whatever the text.
            return Array.Where(Item => !(Item is IMatchSuchbegriff m) || m.Match(Suchbegriff)).ToList();
        }

        protected virtual void OnListViewItemsSourceChange(object sender, IList<T> Data)
        {
            m_LblInfo.Text = GetTextEmptyList();
            // The text is always set, and only its visibility changes: with null or 0 items the
            // empty-list message shows, and with 3 items it is hidden.
            m_LblInfo.IsVisible = Data == null || Data.Count == 0;
        }
    }
}
