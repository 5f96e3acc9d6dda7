/*
 * Edit tab for the appointment's free text, stored in m_XmlAnlass. InitFrom loads it into the text
 * control. OnUpdateData writes the control's text back and always reports OK.
 */
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.InterneMail.Pages;
using PelbeRen.Termine.XMLElement;
using ObbeNex;
using ObbeNex.Pages;

namespace PelbeRen.Termine.Pages
{
    internal class CTabHeaderCtrlItem_TerminText : CTabHeaderCtrlItem_Text, ITabEditTerminItem
    {
        public CTabHeaderCtrlItem_TerminText(PageBaseWithProgress Parent) : base(Parent, false, "")
        {
        }

        public void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            SetNachricht(InitalItem.m_XmlAnlass.Value);
        }

        public ObbeNex.Base.CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            Item.m_XmlAnlass.Value = GetText();
            return ObbeNex.Base.CSuccessResult.OK();
        }
    }
}
