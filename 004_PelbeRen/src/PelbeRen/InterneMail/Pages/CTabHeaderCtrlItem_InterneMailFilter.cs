/*
 * Holds the three extra filters of the iMail list (person, sent/received, read status) and shows
 * them on one tab. The constructor builds each filter view on the shared mail view and registers
 * it in one filter grid. The grid's view is built only when the tab is first entered.
 * MatchtZusatzfilter then asks all three filters about one mail.
 */
using ObbeNex.Base;
using ObbeNex.Controls;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.DocView;
using PelbeRen.InterneMail.XMLElement;

namespace PelbeRen.InterneMail.Pages
{
    /// <summary>
    /// Filter tab of the iMail list: person, sent/received and read status; a mail is listed when
    /// it passes all three.
    /// </summary>
    public class CTabHeaderCtrlItem_InterneMailFilter : CTabHeaderCtrlItem
    {
        public CFilterItemGrid m_FilterItems = new CFilterItemGrid();
        readonly CFilterItemView_Person m_Person;
        readonly CFilterItemView_GesendetEmpfangen m_GesendetEmpfangen;
        readonly CFilterItemView_GelesenStatus m_GelesenStatus;

        public CTabHeaderCtrlItem_InterneMailFilter(CInterneMailView _View) : base("Filter", null)
        {
            m_Person = new CFilterItemView_Person(_View);
            m_GesendetEmpfangen = new CFilterItemView_GesendetEmpfangen(_View);
            m_GelesenStatus = new CFilterItemView_GelesenStatus(_View);
            // Each view adds itself to the shared filter array, and these calls set the order of
            // the filters in the grid.
            m_Person.AddFilter(m_FilterItems.m_FilterArray);
            m_GesendetEmpfangen.AddFilter(m_FilterItems.m_FilterArray);
            m_GelesenStatus.AddFilter(m_FilterItems.m_FilterArray);
        }

        public override void OnFirstEnterPage()
        {
            // The grid view is built when the tab is first entered, not when the tab is
            // constructed.
            m_Content = m_FilterItems.GetMainView();
        }

        public bool MatchtZusatzfilter(XmlElementInterneMailItem Item)
        {
            // The && stops at the first filter that rejects the mail, so later filters are not
            // asked.
            return m_Person.Enthaelt(Item) && m_GesendetEmpfangen.Enthaelt(Item) && m_GelesenStatus.Enthaelt(Item);
        }
    }
}
