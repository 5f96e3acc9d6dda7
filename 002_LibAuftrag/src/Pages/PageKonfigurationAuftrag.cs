/*
 * Order configuration page that adds a multi-user tab and then the photo-documentation tab after
 * the base tabs.
 */
using System;
using System.Collections.Generic;
using ObbeNex.Pages;

namespace LibAuftrag.Pages
{
	public class PageKonfigurationAuftrag : JobBasedPrgBase.Pages.PageKonfigurationJobBasedPrg
	{
		private CTabHeaderCtrlItem_KonfigurationMultiUser m_TabKonfigurationMultiUser;

		public PageKonfigurationAuftrag() : base()
		{
		}

		protected override void AddKonfigurationTabs(List<CTabPageKonfigurationBase> Array)
		{
			base.AddKonfigurationTabs(Array);

			// Created on the first call and reused afterwards, so later calls add the same tab
			// instance.
			if (m_TabKonfigurationMultiUser == null)
 			{
				m_TabKonfigurationMultiUser = new CTabHeaderCtrlItem_KonfigurationMultiUser(this);
			}
			Array.Add(m_TabKonfigurationMultiUser);
			AddTab_FotoDoku(Array);
		}
	}
}
