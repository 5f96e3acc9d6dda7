using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex.Controls;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A document view whose content is a set of tabs; the subclass supplies them in AddTabs (called
    /// on every content build) and returns the one shown first. A rebuild keeps the current tab.
    /// </summary>
    public abstract class CView_TabBase : CView
    {
        protected CTabHeaderCtrl m_TabHeaderCtrl;

        public CView_TabBase(CDocument _Doc) : base(_Doc)
        {
        }

        protected abstract CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array);

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            base.AddContent(bIsHoriz, Parent);
            var Tabs = new List<CTabHeaderCtrlItem>();
            CTabHeaderCtrlItem CurTab = AddTabs(Tabs);
            if (m_TabHeaderCtrl != null && Tabs.Contains(m_TabHeaderCtrl.m_CurTab))
                CurTab = m_TabHeaderCtrl.m_CurTab;
            m_TabHeaderCtrl = new CTabHeaderCtrl(Tabs, CurTab, this, T_ShowTabAs.Text);
            Parent.Children.Add(m_TabHeaderCtrl.GetMainView());
        }
    }
}
