/*
 * Edit view that shows a single tab built from the old appointment and passes the new item through
 * CopyFrom with the old content before the base update.
 */
using System;
using System.Collections.Generic;

using PelbeRen.Termine.XMLElement;
using ObbeNex.Pages;
using PelbeRen.Termine.Pages;
using ObbeNex.Base;

namespace PelbeRen.Termine.DocView
{
    class CTerminView_TerminVerschieben : CTerminView_Edit
    {
        public CTerminView_TerminVerschieben(CTerminDoc _TerminDoc, XmlElementTermin _OldContent):
                    base(_TerminDoc, _OldContent)
        {
        }

        
        protected override void GetTabs(IList<ITabbedDialogBaseTab> Array)
        {
            // Base tabs are not requested, so this is the only tab.
            AddTab(Array, new CTabHeaderCtrlItem_TerminVerschieben(this, m_OldContent));
        }

        
        protected override CSuccessResult OnUpdateData(XmlElementTermin NewItem)
        {
            // Runs before the base update, so the base works on NewItem after CopyFrom has applied
            // m_OldContent.
            NewItem.CopyFrom(m_OldContent);
            return(base.OnUpdateData(NewItem));
        }
    }
}
