/*
 * Builds a filter tab as a stack of bold titles, each above its filter's own content, and tracks
 * whether any filter changed. On the first GetMainView call the grid links each filter to itself,
 * so a filter's SetFilterChanged raises the grid's m_bFilterChanged flag. The grid hands
 * background loading, UI updates, a new page parent, and state saving and restoring to every
 * filter in list order. A not-yet-synchronised entry keeps its text and offers its optional action
 * commands.
 */
using System.Collections.Generic;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// One filter of a filter grid: a title and its input. A change is reported with
    /// SetFilterChanged, so the list searches again; the state can be saved and restored.
    /// </summary>
    public abstract class CFilterItemView
    {
        protected PageBaseWithProgress m_Parent;
        public string m_Title;
        internal CFilterItemGrid m_Grid;

        protected CFilterItemView(PageBaseWithProgress _Parent, string _Title)
        {
            m_Parent = _Parent;
            m_Title = _Title;
        }

        public abstract View CreateContent();
        public abstract void SaveState();
        public abstract void ResetFromSavedState();

        /// <summary>
        /// By default a filter needs no background work, though the grid still calls InitDataBk and
        /// UpdateUI on every filter.
        /// </summary>
        public virtual bool NeedsDataProcessingInBackground() { return false; }
        public virtual void InitDataBk() { }
        public virtual void UpdateUI() { }

        public void AddFilter(List<CFilterItemView> Array)
        {
            Array.Add(this);
        }

        public void SetNewPageParent(PageBaseWithProgress Page)
        {
            m_Parent = Page;
        }

        protected void SetFilterChanged()
        {
            // m_Grid is set only in GetMainView, so a change made before the grid's view is built
            // is not recorded.
            if (m_Grid != null)
                m_Grid.m_bFilterChanged = true;
        }
    }

    /// <summary>The filters of a filter tab, one titled row each.</summary>
    public class CFilterItemGrid
    {
        public List<CFilterItemView> m_FilterArray = new List<CFilterItemView>();
        public bool m_bFilterChanged;
        StackLayout m_MainView;

        public View GetMainView()
        {
            // The layout is built once, so CreateContent runs once per filter, and filters added
            // to m_FilterArray afterwards are not shown; each later call wraps the same layout in
            // a new ScrollView.
            if (m_MainView == null)
            {
                m_MainView = new StackLayout { Padding = 4 };
                foreach (CFilterItemView Filter in m_FilterArray)
                {
                    // The filter is linked before CreateContent, so handlers wired up by its
                    // content can already report changes.
                    Filter.m_Grid = this;
                    var Titel = CCommon.CreateLabel(Filter.m_Title);
                    Titel.FontAttributes = FontAttributes.Bold;
                    m_MainView.Children.Add(Titel);
                    m_MainView.Children.Add(Filter.CreateContent());
                }
            }
            return new ScrollView { Content = m_MainView, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        public bool NeedsDataProcessingInBackgroundMain()
        {
            // An empty filter list gives false.
            return m_FilterArray.Exists(f => f.NeedsDataProcessingInBackground());
        }

        public void InitDataBk() { m_FilterArray.ForEach(f => f.InitDataBk()); }
        public void UpdateUI() { m_FilterArray.ForEach(f => f.UpdateUI()); }
        public void SetNewPageParent(PageBaseWithProgress Page) { m_FilterArray.ForEach(f => f.SetNewPageParent(Page)); }
        public void SaveState() { m_FilterArray.ForEach(f => f.SaveState()); }

        public void ResetFromSavedState()
        {
            m_FilterArray.ForEach(f => f.ResetFromSavedState());
            // A restore always counts as a change, even when the saved state matches the current
            // one.
            m_bFilterChanged = true;
        }
    }

    /// <summary>
    /// An entry of a "not yet synchronised" tab: its text and the actions the tab offers for it
    /// (null hides an action).
    /// </summary>
    public abstract class CNotSyncInfoBase
    {
        public string m_NotSyncText;

        protected CNotSyncInfoBase(string _NotSyncText)
        {
            m_NotSyncText = _NotSyncText;
        }

        public virtual System.Windows.Input.ICommand GetLoeschenAction() { return null; }
        public virtual System.Windows.Input.ICommand GetAnzeigenNewItem() { return null; }
        public virtual System.Windows.Input.ICommand GetAnzeigenOldItem() { return null; }
    }
}
