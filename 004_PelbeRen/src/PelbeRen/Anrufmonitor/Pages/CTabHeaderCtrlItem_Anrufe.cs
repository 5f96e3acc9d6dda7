/*
 * Shows a timestamped list of call entries in a tab. Each row uses the call-list data template,
 * and HabeDatenGeladen reports success without loading anything, since the list comes in through
 * the constructor.
 */
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Anrufmonitor.XMLElement;
using ObbeNex.Base;
using ObbeNex.Pages;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelbeRen.Anrufmonitor.Pages
{
    public class CTabHeaderCtrlItem_Anrufe : CTabHeaderCtrlItem_ListeMitZeitstempel<XmlElementAnrufItem>
    {
        CAnruflisteView m_AnruflisteView;

        public CTabHeaderCtrlItem_Anrufe(CAnruflisteView _AnruflisteView, List<XmlElementAnrufItem> _Data) : base(_AnruflisteView, _Data)
        {
            m_AnruflisteView = _AnruflisteView;
        }

        protected override DataTemplate CreateDataTemplate()
        {
            return DataTemplates.DataTemplate_Anrufliste.Create();
        }

        protected override CSuccessResult HabeDatenGeladen()
        {
            return CSuccessResult.OK();
        }

        protected override void Execute(XmlElementAnrufItem Item)
        {
            // Execute opens a new detail page for the chosen call on the same call-list view that
            // owns this tab.
            m_AnruflisteView.StartNewPage(new PageAnruflisteContent(m_AnruflisteView, Item), true);
        }
    }
}
