/*
 * Edits an existing time entry of a Bautagebuch and is opened from
 * PageBautagebuchStdZettelContent. It reaches the diary through the list view passed in and checks
 * overlaps against the diary's m_StdZettelGesamt. The order's personnel data decides staff
 * selection, with the base as fallback where it declines. The Leistung link of the entry being
 * edited (m_OldContent) is carried into the new item, and the Leistung tab is hidden while that
 * link is set.
 */
using LibAuftrag.Tab;
using LibAuftrag.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.Pages;
using System.Collections.Generic;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    class CBautagebuchStdZettelView_Edit : CStdZettelView_Edit
    {
        CBautagebuchStdZettelView m_BautagebuchStdZettelView;

        /// <summary>
        /// Static helper that returns the plain base time tab for any edit view; the instance
        /// override CreateTabZeiten builds the Bautagebuch-specific tab instead.
        /// </summary>
        public static CTabHeaderCtrlItem_Zeiten CreateBautagebuchTabZeiten(CStdZettelView_EditBase Parent)
        {
            return new CTabHeaderCtrlItem_Zeiten(Parent);
        }

        /// <summary>
        /// The list view is kept because the diary document is reached only through it. The order's
        /// setup runs after this field is set.
        /// </summary>
        public CBautagebuchStdZettelView_Edit(CBautagebuchStdZettelView _BautagebuchStdZettelView, CStdZettelDoc _Doc, XmlElementStdZettelItem _OldContent)
            : base(_Doc, _OldContent)
        {
            m_BautagebuchStdZettelView = _BautagebuchStdZettelView;
            m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_MFAuftrag.InitStdZettelEingabe(this);
        }
        /// <summary>
        /// Same rule as on the create page: the new item is checked against the diary's complete
        /// time list.
        /// </summary>
        protected override bool UeberschneidetMit(XmlElementStdZettelItem NewItem, out string ItemText)
        {
            var LL = m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_StdZettelGesamt;
            return base.UeberschneidetMit(NewItem, LL, out ItemText);
        }
        /// <summary>
        /// A preset from the personnel data comes first; the base version runs only when that call
        /// returns false.
        /// </summary>
        protected override void InitMitAngIDArrayVonFesterVorgabe(XmlElementStdZettelItem NewItem)
        {
            if (!m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.InitMitAngIDArrayVonFesterVorgabe(this, NewItem))
            {
                base.InitMitAngIDArrayVonFesterVorgabe(NewItem);
            }
        }
        protected override bool InitMitAngIDArrayFuerBeliebigeMitarbeiter(XmlElementStdZettelItem NewItem)
        {
            return m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.InitMitAngIDArrayFuerBeliebigeMitarbeiter(this, NewItem);
        }

        public override bool HabeMitAngAuswahlAlsStandardFestlegen()
        {
            return m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.HabeMitAngAuswahlAlsStandardFestlegen(this);
        }

        public override bool ShowMitAngInAuswahl(string Name)
        {
            return m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.ShowMitAngInAuswahl(this, Name);
        }

        protected override CTabHeaderCtrlItem_Zeiten CreateTabZeiten()
        {
            return new LibAuftrag.Tab.CTabHeaderCtrlItem_BautagebuchZeiten(m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch, this, m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal);
        }


        protected override CTabHeaderCtrlItem_Mitarbeiter CreateTabMitarbeiter()
        {
            return new CTabHeaderCtrlItem_BautagebuchMitarbeiter(this);
        }

        /// <summary>
        /// Unlike the create page, Regiemodus is not checked here; only the access right for all
        /// hour types decides.
        /// </summary>
        protected override void AddTabStundenart(IList<ITabbedDialogBaseTab> Array)
        {
            if (Base.CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bAlleStundenArten.m_Value)
            {
                base.AddTabStundenart(Array);
            }
        }

        /// <summary>
        /// Adds nothing, so no Baustelle tab appears.
        /// </summary>
        protected override void AddTabBaustelle(IList<ITabbedDialogBaseTab> Array)
        {
        }
        /// <summary>
        /// If the edited entry is a Btb item with a non-empty Leistung guid, the tab is left out.
        /// Plain items or an empty guid keep the base tab.
        /// </summary>
        protected override void AddTabLeistung(IList<ITabbedDialogBaseTab> Array)
        {
            XmlElementBtbStdZettelItem LastItem = m_OldContent as XmlElementBtbStdZettelItem;
            if (LastItem!=null && !string.IsNullOrEmpty(LastItem.m_XmlLeistungGuid.Value))
            {
                return;
            }
            base.AddTabLeistung(Array);
        }

        /// <summary>
        /// The new item takes the guid of the old entry, so an edited entry keeps its Leistung. If
        /// the old entry is not a Btb item, the guid stays at its default.
        /// </summary>
        protected override XmlElementStdZettelItem CreateNewStdZettelItem()
        {
            XmlElementBtbStdZettelItem LastItem = m_OldContent as XmlElementBtbStdZettelItem;
            XmlElementBtbStdZettelItem Item = new XmlElementBtbStdZettelItem();
            if (LastItem!=null)
            {
                Item.m_XmlLeistungGuid.Value = LastItem.m_XmlLeistungGuid.Value;
            }
            return Item;
        }


       CHinweisRegiestundenHelper m_HinweisRegiestunden;
        /// <summary>
        /// Base content is added only through the callback handed to the helper, with the cached
        /// helper passed by ref.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            CHinweisRegiestundenHelper.AddContent( ref m_HinweisRegiestunden,
                Parent,
                m_BautagebuchStdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch,
               ()=>
               {
                   base.AddContent(bIsHoriz, Parent );
               } );
        }
    }
}
