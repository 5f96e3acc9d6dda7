/*
 * Detail page of one Bautagebuch time entry, opened from CBautagebuchStdZettelView. Editing opens
 * CBautagebuchStdZettelView_Edit with this page's document and content. When the entry carries a
 * Leistung guid, the activity section shows that Leistung's Kurztext instead of the base activity
 * info.
 */
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.Base;
using LibAuftrag.XMLElement;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;
using Xamarin.Forms;
using static LibAuftrag.Tab.CTabHeaderCtrlItem_BautagebuchZeiten;

namespace LibAuftrag.DocView
{
    class PageBautagebuchStdZettelContent : PageStdZettelContent
    {
        public PageBautagebuchStdZettelContent(CBautagebuchStdZettelView _BautagebuchStdZettelView, CStdZettelDoc _StdZettelDoc, XmlElementStdZettelItem _Content)
            : base(_BautagebuchStdZettelView, _StdZettelDoc, _Content )
        {
            m_BautagebuchStdZettelView = _BautagebuchStdZettelView;
        }

        /// <summary>
        /// The list view that opened this page; the diary document is reached through it.
        /// </summary>
        CBautagebuchStdZettelView m_BautagebuchStdZettelView;

        protected override CStdZettelView_Edit CreateEditPage()
        {
            return new CBautagebuchStdZettelView_Edit(m_BautagebuchStdZettelView, m_StdZettelDoc, m_Content);
        }

        /// <summary>
        /// Btb items with a non-empty Leistung guid get a single Leistung row from the diary's
        /// Kurztext lookup; other entries keep the base rows.
        /// </summary>
        protected override void GetFrameContentList_TaetigkeitActions(List<CFrameContent_ActionListItem> Actions)
        {
            XmlElementBtbStdZettelItem Item = m_ZeitItemBase as XmlElementBtbStdZettelItem;
            if (Item!=null && !string.IsNullOrEmpty( Item.m_XmlLeistungGuid.Value))
            {
                var Hilfe = m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.GetKurztext(Item.m_XmlLeistungGuid.Value);

                Actions.Add(CreateValueInfo("Leistung", Hilfe.m_Kurztext));
            }
            else
            {
                base.GetFrameContentList_TaetigkeitActions(Actions);
            }
        }

        CHinweisRegiestundenHelper m_HinweisRegiestunden;
        /// <summary>
        /// Base content is added only through the callback handed to the helper, with the cached
        /// helper passed by ref.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden,
                Parent,
                m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch,
               () =>
               {
                   base.AddContent(bIsHoriz, Parent);
               });
        }

    }
}
