// Out of the build: a repeat of 004's PelbeRen.Pages.CTabHeaderCtrlItem_Datenaktualisierung, the copy that is built (see README).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenveLio.SpecialFeatures;
using WebServerBase.Datenaktualisierung;
using JobBasedPrgBase.Datenaktualisierung;
using Xamarin.Forms;
using ObbeNex.Pages;
using ObbeNex.Controls;
using ObbeNex.Datenaktualisierung;
using ObbeNex;
using ObbeNex.Base;

namespace JobBasedPrgBase.Pages
{
	/// <summary>
	/// The tab shows the frame contents a caller puts into m_FrameContentArray and is also a dialog
	/// part, so its checks can be asked like any other part's.
	/// </summary>
	class CTabHeaderCtrlItem_Datenaktualisierung:CTabHeaderCtrlItem_FrameContentList,ITabbedDialogBaseTab,ITabbedDialogBase
	{
		private PageOkCancelHelper m_OkCancelHelper;
		// Fields
		public List<ObbeNex.DocView.CFrameContent> m_FrameContentArray = new List<ObbeNex.DocView.CFrameContent>();

		// Methods
		public CTabHeaderCtrlItem_Datenaktualisierung(PageBaseWithProgress _ParentContentPage,PageOkCancelHelper _OkCancelHelper,string _Title)
            :base(_ParentContentPage, _Title)
		{

            m_OkCancelHelper=_OkCancelHelper;
        }
		/// <summary>
		/// The object is itself the tab, so it returns itself.
		/// </summary>
		public CTabHeaderCtrlItem GetTab()
		{
			return this;
		}
		/// <summary>
		/// Checks the contents in m_ContentList that are dialog parts and stops at the first one
		/// without data, returning its message. Other contents are skipped, and an empty list gives
		/// true with an empty message.
		/// </summary>
		public bool HasData(out string Fehlermeldung)
		{
			foreach(ObbeNex.DocView.CFrameContent FrameContent in
				m_ContentList
			)
			{
				{
					ITabbedDialogBase FrameContent2=FrameContent as ITabbedDialogBase;
					if(FrameContent2!=null)
					{
						if(!FrameContent2.HasData(out Fehlermeldung))
						{
							return false;
						}
					}
				}
			}
			Fehlermeldung="";
			return true;
		}
		/// <summary>
		/// The tab always needs data.
		/// </summary>
		public bool NeedData()
		{
			return true;
		}
		protected override void GetFrameContentList(List<ObbeNex.DocView.CFrameContent> content)
		{
			// Each call appends all of m_FrameContentArray, in its order.
			content.AddRange(m_FrameContentArray);
		}
	}

}
