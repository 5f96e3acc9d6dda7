/*
 * List tab of internal mails with timestamps, drawn with DataTemplate_InterneMail; tapping an item
 * opens a PageInterneMailContent for it. After the base filtering, it narrows the list in two more
 * passes: first to mails matching the view's m_ChatDocName when that is set, then through the
 * current filter tab's MatchtZusatzfilter. OnShow restarts the search only when the filter tab has
 * flagged a change, and it clears the flag first so the same change is not applied again on the
 * next show.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Xamarin.Forms;

using ObbeNex.Controls;
using ObbeNex.Pages;

using PelbeRen.InterneMail.XMLElement;
using PelbeRen.InterneMail.DataTemplates;
using PelbeRen.InterneMail.DocView;

namespace PelbeRen.InterneMail.Pages
{
    public class CTabHeaderCtrlItem_InterneMail : CTabHeaderCtrlItem_ListeMitZeitstempel<XmlElementInterneMailItem>
    {
        private CInterneMailView m_InterneMailView;
		public CTabHeaderCtrlItem_InterneMail(CInterneMailView _InterneMailView, List<XmlElementInterneMailItem> _Data) : base(_InterneMailView, _Data)
        {
            m_InterneMailView = _InterneMailView;
        }

        protected override DataTemplate CreateDataTemplate()
        {
            return DataTemplate_InterneMail.Create(m_InterneMailView);
        }
		protected override void Execute(XmlElementInterneMailItem Item)
		{
            m_Parent.StartNewPage(new PageInterneMailContent(m_InterneMailView, Item), true);
		}
        protected override MFListViewMitSuche<XmlElementInterneMailItem> CreateListViewMitSuche()
        {
			MFListViewMitSuche<XmlElementInterneMailItem> NeuesListView = base.CreateListViewMitSuche();
			NeuesListView.bShowAlternatingItemBKColor = false;
			NeuesListView.m_bBenoetigeSuchenContainer = false;
            return NeuesListView;
        }
		public override void OnShow()
		{
			CTabHeaderCtrlItem_InterneMailFilter CurFilter = m_InterneMailView.GetCurFilter();
			if (CurFilter != null)
			{
                if (CurFilter.m_FilterItems.m_bFilterChanged)
                {
                    CurFilter.m_FilterItems.m_bFilterChanged = false;
                    StarteSuche();
                }
			}
		}
		/// <summary>
		/// A null from the base pass is returned at once. Each later pass builds a new list in the
		/// same order; e.g. 10 mails, of which 4 match the document and 1 of those passes the
		/// filter, leave 1 item.
		/// </summary>
		protected override List<XmlElementInterneMailItem> AnwendenZusatzfilter(List<XmlElementInterneMailItem> Array, CancellationToken cancelToken)
		{
			Array = base.AnwendenZusatzfilter(Array, cancelToken);
			if (Array == null)
				return null;
			if (!string.IsNullOrEmpty(m_InterneMailView.m_ChatDocName))
			{
				List<XmlElementInterneMailItem> NeueArray = new List<XmlElementInterneMailItem>();
				foreach (XmlElementInterneMailItem item in Array)
				{
					if (item.MatchDokument(m_InterneMailView.m_ChatDocName))
					{
						NeueArray.Add(item);
					}
				}
				Array = NeueArray;
			}
			CTabHeaderCtrlItem_InterneMailFilter CurFilter = m_InterneMailView.GetCurFilter();
			if (CurFilter == null)
				return Array;
			else
			{
				List<XmlElementInterneMailItem> Result = new List<XmlElementInterneMailItem>();
				foreach (XmlElementInterneMailItem item in Array)
				{
					if (CurFilter.MatchtZusatzfilter(item))
						Result.Add(item);
				}
				return Result;
			}
		}
    }
}
