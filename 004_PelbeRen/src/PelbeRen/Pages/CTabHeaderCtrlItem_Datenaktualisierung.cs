/*
 * A settings tab that shows the frame contents gathered in its public list and, as a dialog tab,
 * reports whether those contents hold valid data. PageDatenaktualisierungConfig fills the list
 * while it loads.
 */
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelbeRen.Pages
{
    internal class CTabHeaderCtrlItem_Datenaktualisierung : ObbeNex.Controls.CTabHeaderCtrlItem_FrameContentList, ITabbedDialogBaseTab
    {
        private readonly PageOkCancelHelper m_OkCancelHelper;
        public List<CFrameContent> m_FrameContentArray = new List<CFrameContent>();
        public CTabHeaderCtrlItem_Datenaktualisierung(PageBaseWithProgress _ParentContentPage, PageOkCancelHelper _OkCancelHelper, string _Title) : base(_ParentContentPage, _Title, null)
        {
            m_OkCancelHelper = _OkCancelHelper;
        }

        public ObbeNex.Controls.CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        /// <summary>
        /// Stops at the first content that implements ITabbedDialogBase and reports missing data,
        /// and passes that content's message out; otherwise it succeeds with an empty message.
        /// </summary>
        public bool HasData(out string Fehlermeldung)
        {
            foreach (CFrameContent value in m_ContentList)
            {
                if (value is ITabbedDialogBase content && !content.HasData(out Fehlermeldung))
                {
                    return false;
                }
            }
            Fehlermeldung = "";
            return true;
        }

        public bool NeedData()
        {
            return true;
        }

        /// <summary>
        /// Hands over the frames in m_FrameContentArray in the order they were added.
        /// </summary>
        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            content.AddRange(m_FrameContentArray);
        }
    }
}
