using System.Collections.Generic;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// A tab showing the framed blocks of GetFrameContentList one below the other in a scroll view.
    /// The blocks are collected anew each time the tab is entered, so they show the current data;
    /// m_ContentList holds the blocks shown.
    /// </summary>
    public abstract class CTabHeaderCtrlItem_FrameContentList : CTabHeaderCtrlItem
    {
        protected List<CFrameContent> m_ContentList = new List<CFrameContent>();

        public CTabHeaderCtrlItem_FrameContentList(PageBaseWithProgress _ParentContentPage, string _Title, string _IconID = null) : base(_Title, _IconID)
        {
            m_ParentContentPage = _ParentContentPage;
        }

        protected abstract void GetFrameContentList(List<CFrameContent> content);

        void BuildContent()
        {
            m_ContentList = new List<CFrameContent>();
            GetFrameContentList(m_ContentList);
            var Stk = new StackLayout();
            foreach (CFrameContent Frame in m_ContentList)
                Stk.Children.Add(Frame.GetMainView());
            m_Content = new ScrollView { Content = Stk, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        public override void OnFirstEnterPage()
        {
            BuildContent();
        }

        public override void OnReEnter()
        {
            BuildContent();
        }

        /// <summary>Collects the blocks anew (e.g. after an entry was deleted) and shows them.</summary>
        public void UpdateContent()
        {
            if (m_TabHeaderCtrl != null && m_TabHeaderCtrl.m_CurTab == this)
                m_TabHeaderCtrl.SelectTab(this);
            else
                BuildContent();
        }
    }
}
