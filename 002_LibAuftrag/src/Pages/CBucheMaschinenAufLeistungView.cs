/*
 * Specializes the base machine entry view so that each new machine record belongs to one Leistung
 * item. CreateNewItem copies that item's Leistung GUID into every new record, and the two tab
 * factory overrides supply this view's own tab variants. When the view is built with
 * _bNeueBuchungNachStart set, a successful save opens a fresh instance of the same view, so
 * bookings can be entered one after another.
 */
using System;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using ObbeNex.Pages;
using Xamarin.Forms;
using LibAuftrag.Tab;
using ObbeNex.Base;
using ObbeNex.AssistentBase;

namespace LibAuftrag.Pages
{
	class CBucheMaschinenAufLeistungView : CBautagebuchMaschinenEingabeView
	{
		internal XmlElementSingleLeistung m_Item;
        private PageBaseWithProgress m_Parent;
        private bool m_bNeueBuchungNachStart = false;
        public CBucheMaschinenAufLeistungView(PageBaseWithProgress _Parent, XmlElementSingleLeistung _Item, CBautagebuchDoc _BautagebuchDoc, bool _bNeueBuchungNachStart) : base(_BautagebuchDoc)
		{
            m_Parent = _Parent;
			m_Item = _Item;
            // Hooks OnDoneNeueMaschine into the success callback held by the base class, which is
            // the only path to the restart logic below.
            m_ShowSuccessToast = new CAssistentMainPage.T_ShowSuccessToast(this.OnDoneNeueMaschine);
            m_bNeueBuchungNachStart = _bNeueBuchungNachStart;
		}

        private void OnDoneNeueMaschine(CSuccessResult Result)
        {
            if (m_bNeueBuchungNachStart)
            {
                if (CSuccessResult.Success(Result))
                {
                    // timer falls eine Dialogbox beendet wird
                    Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
                    {
                        // The new instance gets the same parent, item and document and true again,
                        // so the chain continues after every successful save. Returning false
                        // stops the timer after its first run.
                        m_Parent.StartNewPage(new CBucheMaschinenAufLeistungView(m_Parent, m_Item, m_BautagebuchDoc, true), true);
                        return false; // nur ein mal ausführen
                    });
                }
            }
        }

		protected override LibAuftrag.Tab.CTabHeaderCtrlItem_MaschinenWahl CreateTabMaschinenWahl()
		{
			return new CBucheMaschinenAufLeistungTab_MaschinenWahl(this);
		}

		protected override LibAuftrag.Tab.CTabHeaderCtrlItem_MaschinenMenge CreateTabMaschinenMenge()
		{
			return new CBucheMaschinenAufLeistungTab_MaschinenMenge(this);
		}

		protected override XmlElementVerbrauchteMaschine CreateNewItem()
		{
			XmlElementVerbrauchteMaschine NewItem = base.CreateNewItem();
			// The base creates and initializes the record, and only the GUID is overwritten here
			// to bind it to m_Item's Leistung.
			NewItem.m_XmlLeistungGuid.Value = m_Item.m_XmlLeistungGuid.Value;
			return NewItem;
		}
	}
}
