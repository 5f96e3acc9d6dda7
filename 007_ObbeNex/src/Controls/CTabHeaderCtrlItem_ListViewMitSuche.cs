using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// A tab with a search field above a list of the subclass's items. The list shows the items of
    /// GetBaseDataArray that match the search term (items that are IMatchSuchbegriff decide
    /// themselves; for other item types there is no search field). Refreshed on every OnShow and by
    /// UpdateListView.
    /// </summary>
    public abstract class CTabHeaderCtrlItem_ListViewMitSuche<T> : CTabHeaderCtrlItem
    {
        protected CSuchenContainer m_SuchenContainer;
        protected MFListView<T> m_ListView;
        protected Label m_LblInfo;
        private bool m_bTemplateSet;

        public CTabHeaderCtrlItem_ListViewMitSuche(string _Name, string _IconID = null) : base(_Name, _IconID)
        {
            m_SuchenContainer = new CSuchenContainer(UpdateListView);
            m_LblInfo = CCommon.CreateTextLabel("");
            m_LblInfo.IsVisible = false;
            var ListView = CreateListViewMitSuche();
            ListView.m_OnExecute = Execute;
            m_ListView = ListView;
            var Content = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            InitContent(Content);
            m_Content = Content;
        }

        /// <summary>Builds the tab's content: search field (when the items can be searched), info line, list.</summary>
        protected virtual void InitContent(StackLayout Content)
        {
            View Suche = m_SuchenContainer.GetMainView();
            Suche.IsVisible = typeof(IMatchSuchbegriff).IsAssignableFrom(typeof(T)) && ((MFListViewMitSuche<T>)m_ListView).m_bBenoetigeSuchenContainer;
            Content.Children.Add(Suche);
            Content.Children.Add(m_LblInfo);
            Content.Children.Add(m_ListView);
        }

        protected abstract DataTemplate CreateDataTemplate();
        protected abstract CSuccessResult HabeDatenGeladen();
        protected abstract IList<T> GetBaseDataArray();

        /// <summary>The list control; subclasses adjust it (row height, search field).</summary>
        protected virtual MFListViewMitSuche<T> CreateListViewMitSuche()
        {
            return new MFListViewMitSuche<T> { HasUnevenRows = true, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        /// <summary>A tap on an item.</summary>
        protected virtual void Execute(T Item)
        {
        }

        protected virtual string GetTextEmptyList()
        {
            return "Keine Einträge vorhanden.";
        }

        public override void OnShow()
        {
            base.OnShow();
            if (!m_bTemplateSet)
            {
                m_bTemplateSet = true;
                m_ListView.ItemTemplate = CreateDataTemplate();
            }
            UpdateListView();
        }

        /// <summary>
        /// Fills the list anew from the data and the current search term; without data the reason
        /// is shown instead.
        /// </summary>
        public void UpdateListView()
        {
            CSuccessResult Res = HabeDatenGeladen();
            if (!CSuccessResult.Success(Res))
            {
                m_ListView.SetGesamtArray(new List<T>());
                m_LblInfo.Text = CSuccessResult.GetFehlermeldung(Res);
                m_LblInfo.IsVisible = true;
                return;
            }
            string Suchbegriff = m_SuchenContainer.GetSuchbegriff();
            // An empty search term shows every item.
            var Items = GetBaseDataArray().Where(Item => string.IsNullOrEmpty(Suchbegriff) || !(Item is IMatchSuchbegriff m) || m.Match(Suchbegriff)).ToList();
            m_ListView.SetGesamtArray(Items);
            m_LblInfo.Text = GetTextEmptyList();
            m_LblInfo.IsVisible = Items.Count == 0;
        }
    }
}
