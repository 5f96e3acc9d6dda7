using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    public enum T_ShowTabAs
    {
        Text,
        Image
    }

    /// <summary>
    /// A row of tab headers above a content area. Tapping a header shows that tab's content (when
    /// m_KannTabWaehlen allows it); the header row is hidden when there is only one tab.
    /// </summary>
    public class CTabHeaderCtrl
    {
        protected List<CTabHeaderCtrlItem> m_TabArray;
        protected PageBaseWithProgress m_Parent;
        protected T_ShowTabAs m_ShowTab;
        public CTabHeaderCtrlItem m_CurTab;
        private readonly Dictionary<CTabHeaderCtrlItem, View> m_Headers = new Dictionary<CTabHeaderCtrlItem, View>();
        private ContentView m_ContentView;
        private StackLayout m_MainView;
        /// <summary>Asked before a tapped tab is shown; the page refuses a tab (and says why) e.g. while an earlier tab lacks its data. Null: every tab.</summary>
        public Func<CTabHeaderCtrlItem, Task<bool>> m_KannTabWaehlen;

        public CTabHeaderCtrl(List<CTabHeaderCtrlItem> _TabArray, CTabHeaderCtrlItem _CurTab, PageBaseWithProgress _Parent, T_ShowTabAs _ShowTab = T_ShowTabAs.Text)
        {
            m_TabArray = _TabArray;
            m_CurTab = _CurTab;
            m_Parent = _Parent;
            m_ShowTab = _ShowTab;
            foreach (var Tab in m_TabArray)
            {
                Tab.m_ParentContentPage = _Parent;
                Tab.m_TabHeaderCtrl = this;
            }
        }

        View CreateHeader(CTabHeaderCtrlItem Tab)
        {
            if (m_ShowTab == T_ShowTabAs.Image && !string.IsNullOrEmpty(Tab.m_IconID))
                return CCommon.CreateShortcutImage(Tab.m_IconID, () => OnHeaderTapped(Tab));
            var Lbl = CCommon.CreateTextLabelButton(Tab.m_Name, () => OnHeaderTapped(Tab));
            Lbl.TextColor = CColors.m_MenuBtnText;
            Lbl.BackgroundColor = CColors.m_MenuBk;
            Lbl.Padding = new Thickness(8, 4);
            return Lbl;
        }

        async void OnHeaderTapped(CTabHeaderCtrlItem Tab)
        {
            if (m_KannTabWaehlen == null || await m_KannTabWaehlen(Tab))
                SelectTab(Tab);
        }

        public View GetMainView()
        {
            if (m_MainView == null)
            {
                var HeaderRow = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2, BackgroundColor = CColors.m_MenuBk };
                foreach (var Tab in m_TabArray)
                {
                    if (!Tab.IsVisible())
                        continue;
                    var Header = CreateHeader(Tab);
                    m_Headers[Tab] = Header;
                    HeaderRow.Children.Add(Header);
                }
                m_ContentView = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                m_MainView = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = HeaderRow, IsVisible = m_TabArray.Count > 1 },
                        m_ContentView
                    }
                };
                SelectTab(m_CurTab ?? (m_TabArray.Count > 0 ? m_TabArray[0] : null));
            }
            return m_MainView;
        }

        /// <summary>
        /// Marks the tab's header, shows its content and calls its OnShow.
        /// </summary>
        public void SelectTab(CTabHeaderCtrlItem Tab)
        {
            if (Tab == null)
                return;
            m_CurTab = Tab;
            foreach (var Entry in m_Headers)
            {
                if (Entry.Value is LabelButton lb) lb.ShowSelected(Entry.Key == Tab);
                else if (Entry.Value is MFImageButton ib) ib.ShowSelected(Entry.Key == Tab);
            }
            bool bFirst = !Tab.m_bEntered;
            Tab.m_bEntered = true;
            if (bFirst)
                Tab.OnFirstEnterPage();
            else
                Tab.OnReEnter();
            m_ContentView.Content = Tab.m_Content;
            Tab.OnShow();
            if (bFirst ? Tab.NeedsDataProcessingInBackground() : Tab.NeedsDataProcessingInBackground_ReEnterTab())
                _ = LoadTabData(Tab);
            else if (bFirst)
                Tab.UpdateUI();
        }

        async Task LoadTabData(CTabHeaderCtrlItem Tab)
        {
            m_Parent?.ShowProgress(true, CProgressControl.DefaultText);
            try
            {
                await Task.Run(() => Tab.InitDataBk());
            }
            finally
            {
                m_Parent?.ShowProgress(false);
            }
            Tab.UpdateUI();
        }

        /// <summary>Loads the current tab's data anew and shows it.</summary>
        public Task UpdateCurrentSchrittData()
        {
            return m_CurTab == null ? Task.CompletedTask : LoadTabData(m_CurTab);
        }

        /// <summary>
        /// Makes sure a tab that was never shown has built its content and loaded its data (on the
        /// calling thread), e.g. before a page checks all its tabs.
        /// </summary>
        public void EnsureTabData(CTabHeaderCtrlItem Tab)
        {
            if (Tab.m_bEntered)
                return;
            Tab.m_bEntered = true;
            Tab.OnFirstEnterPage();
            if (Tab.NeedsDataProcessingInBackground())
                Tab.InitDataBk();
            Tab.UpdateUI();
        }
    }
}
