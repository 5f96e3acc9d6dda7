using System.Collections.Generic;
using ObbeNex.Controls;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A page without a document whose content is a set of tabs; the subclass supplies them in
    /// AddTabs and returns the one shown first. A rebuild keeps the current tab.
    /// </summary>
    public abstract class CBaseTabbedView : PageBaseWithProgress
    {
        protected CTabHeaderCtrl m_TabHeaderCtrl;

        protected abstract CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array);

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Tabs = new List<CTabHeaderCtrlItem>();
            CTabHeaderCtrlItem CurTab = AddTabs(Tabs);
            if (m_TabHeaderCtrl != null && Tabs.Contains(m_TabHeaderCtrl.m_CurTab))
                CurTab = m_TabHeaderCtrl.m_CurTab;
            m_TabHeaderCtrl = new CTabHeaderCtrl(Tabs, CurTab, this, T_ShowTabAs.Text);
            Parent.Children.Add(m_TabHeaderCtrl.GetMainView());
        }
    }
}
