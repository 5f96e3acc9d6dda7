/*
 * Shows the time entries (Stundenzettel) of one Bautagebuch. CBautagebuchStdZettelView builds its
 * list tab as a CBautagebuchTabHeaderCtrlItem_StdZettel, which links every Btb item in the data to
 * the view's Bautagebuch. Showing an item opens a PageBautagebuchStdZettelContent. Whether editing
 * is allowed comes from the Bautagebuch document, and that answer decides both the plus button and
 * the empty-list hint. New entries go through the static OnNeueZeit, which the main Bautagebuch
 * view also calls, so both routes open the same create page.
 */
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Pages;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    class CBautagebuchTabHeaderCtrlItem_StdZettel : CTabHeaderCtrlItem_StdZettel
    {
        /// <summary>
        /// After the base constructor has run, each XmlElementBtbStdZettelItem in the list gets the
        /// view's Bautagebuch reference; items of other types are left as they are.
        /// </summary>
        public CBautagebuchTabHeaderCtrlItem_StdZettel(CBautagebuchStdZettelView _StdZettelView, List<PelbeRen.ZeitmgmtBase.XMLElement.XmlElementZeitItemBase> _Data)
            : base(_StdZettelView, _Data)
        {
            foreach(var x in _Data)
            {
                if (x is XMLElement.XmlElementBtbStdZettelItem Item)
                {
                    Item.m_Bautagebuch = _StdZettelView.m_BautagebuchStdZettelDoc.m_Bautagebuch;
                }
            }
        }
        /// <summary>
        /// Read-only diaries keep the base text. Editable ones point the user at the plus button,
        /// which AddShortcutMenueEintraege adds only when editing is allowed.
        /// </summary>
        protected override string GetTextEmptyList()
        {
            if (!m_StdZettelView.KannEditieren())
            {
                return base.GetTextEmptyList();
            }

            return "Mit \"+\" eine neue Zeit eintragen";
        }

        public override bool HabeIconAktualisieren()
        {
            return false;
        }
    }

    class CBautagebuchStdZettelView : CStdZettelView
    {
        /// <summary>
        /// Typed reference to the same document handed to the base constructor, kept so the
        /// Bautagebuch behind it can be reached.
        /// </summary>
        internal CBautagebuchStdZettelDoc m_BautagebuchStdZettelDoc;
        public CBautagebuchStdZettelView(CBautagebuchStdZettelDoc _BautagebuchStdZettelDoc)
            : base(_BautagebuchStdZettelDoc )
        {
            m_BautagebuchStdZettelDoc = _BautagebuchStdZettelDoc;
        }

        ObbeNex.Base.CShortcutImage m_BtnAdd;

        public override bool KannEditieren()
        {
            return m_BautagebuchStdZettelDoc.m_Bautagebuch.KannEditieren();
        }
        /// <summary>
        /// The plus button is created only for editable diaries, so a read-only diary offers no way
        /// to add a time from this list.
        /// </summary>
        protected override void AddShortcutMenueEintraege()
        {
            if (KannEditieren())
            {
                AddShortcutImageButton(ref m_BtnAdd, "plus.png", new System.Action(OnNeueZeit));
            }
        }

        /// <summary>
        /// Returns null in place of an overview tab.
        /// </summary>
        protected override CTabHeaderCtrlItem_BaseZeitUeberblick CreateTabUeberblick()
        {
            return null;
        }

        protected override CTabHeaderCtrlItem_BaseZeitliste CreateTabZeiten()
        {
            return new CBautagebuchTabHeaderCtrlItem_StdZettel(this, GetDaten());
        }

        void OnNeueZeit()
        {
            OnNeueZeit(this, m_BautagebuchStdZettelDoc.m_Bautagebuch);
        }

        /// <summary>
        /// Builds a fresh create document and view for the given Bautagebuch and pushes the view on
        /// Parent. The optional delegate is handed to the new view; the main Bautagebuch view
        /// passes a callback here that opens the time list on success.
        /// </summary>
        internal static void OnNeueZeit(PageBaseWithProgress Parent, CBautagebuchDoc Bautagebuch, CAssistentMainPage.T_ShowSuccessToast _ShowSuccessToast = null)
        {
            var NewView = new CBautagebuchStdZettelView_CreateNew(new CBautagebuchStdZettelDoc_CreateNew(Bautagebuch));
            NewView.m_ShowSuccessToast = _ShowSuccessToast;
            Parent.StartNewPage(NewView, true);
        }

        protected override PageBaseWithProgress CreatePageShowContent(XmlElementStdZettelItem Item)
        {
            return new PageBautagebuchStdZettelContent(this, m_StdZettelDoc, Item);
        }

        CHinweisRegiestundenHelper m_HinweisRegiestunden;
        /// <summary>
        /// Base content is added only from inside the callback handed to the helper, together with
        /// the cached helper instance (by ref) and the Bautagebuch.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden,
                Parent,
                m_BautagebuchStdZettelDoc.m_Bautagebuch,
               () =>
               {
                   base.AddContent(bIsHoriz, Parent);
               });

        }
    }
}
