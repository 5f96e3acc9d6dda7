/*
 * Adds a search-icon shortcut only while the parent shows month view. Pressing it pushes the other
 * view unless the view changed to non-month meanwhile.
 */
using System;

namespace SysaLin
{
	public class CMonthYearListHelper
	{
		IMonthYearListHelper m_Parent;

		public CMonthYearListHelper(IMonthYearListHelper _Parent)
		{
			m_Parent = _Parent;
		}

		public void AddShortcutMenueEintraege()
		{
			if (m_Parent.IsMonthView())
				m_Parent.GetPage().AddShortcutImageButton("suchen.png", () => OnShowView(false));
		}

		private async void OnShowView(bool bBtnMonthView)
		{
			var Page = m_Parent.GetPage();
			if (bBtnMonthView != m_Parent.IsMonthView())
				await Page.StartNewPage(m_Parent.CreateOtherView(), false);
		}
	}
}
