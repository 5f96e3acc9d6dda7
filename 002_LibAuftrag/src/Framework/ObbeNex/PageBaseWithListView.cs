using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// A page with a list of T: BuildList_CanBlock gives the entries (loaded in the background),
    /// CreateMainItemView the row layout bound to an entry, GetTextEmptyList the text shown for an
    /// empty list. A tap on a row calls OnItemAction with its entry.
    /// </summary>
    public abstract class PageBaseWithListView<T> : PageBaseWithProgress
    {
        protected ListView m_ListView;
        protected Label m_LblInfo;
        /// <summary>The entries as BuildList_CanBlock gives them (not a copy), so a rebuild shows their current state.</summary>
        protected IList<T> m_Items = new List<T>();

        protected abstract IListViewItemSource<T> BuildList_CanBlock();
        protected abstract View CreateMainItemView();
        public abstract void OnItemAction(object Item);

        protected virtual string GetTextEmptyList()
        {
            return "Keine Einträge vorhanden.";
        }

        /// <summary>A row label bound to the entry's property (or field wrapper) Path.</summary>
        protected View CreateMainItemLabel(string Path)
        {
            Label lbl = MFViewCell.CreateTransparentLabel("");
            lbl.Margin = new Thickness(4, 6);
            lbl.SetBinding(Label.TextProperty, Path);
            return lbl;
        }

        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            m_Items = BuildList_CanBlock().GetGesamtArray();
        }

        /// <summary>Shows the entries again after the list (m_Items) was changed.</summary>
        protected void OnListViewContentChanged()
        {
            if (m_ListView == null)
                return;
            m_ListView.ItemsSource = null;
            m_ListView.ItemsSource = m_Items;
            m_LblInfo.Text = GetTextEmptyList();
            m_LblInfo.IsVisible = m_Items.Count == 0;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            m_LblInfo = CCommon.CreateTextLabel("");
            m_ListView = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(() => new MFViewCell(CreateMainItemView()))
            };
            m_ListView.ItemTapped += (s, e) =>
            {
                m_ListView.SelectedItem = null;
                OnItemAction(e.Item);
            };
            Parent.Children.Add(m_LblInfo);
            Parent.Children.Add(m_ListView);
            OnListViewContentChanged();
        }
    }
}
