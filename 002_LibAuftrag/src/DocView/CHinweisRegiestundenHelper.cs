/*
 * Wraps a CHinweisRegiestundenOben view built from a CBautagebuchDoc and puts it at the top of a
 * page, ahead of the caller's own content. The static AddContent creates the helper lazily through
 * a ref variable, so later calls reuse the same view and only refresh it before adding it again.
 */
using LibAuftrag.Pages;
using LibAuftrag.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.Base;
using Plugin.NFC;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using static WebServerBase.Zugriffsrechte.CZugangsInformationBase;

namespace LibAuftrag.DocView
{
    class CHinweisRegiestundenHelper
    {
        CHinweisRegiestundenOben m_Oben;
        internal CHinweisRegiestundenHelper(CBautagebuchDoc _Bautagebuch)
        {
            m_Oben = new CHinweisRegiestundenOben(_Bautagebuch);
        }
        internal void UpdateHinweisRegiestunden()
        {
            m_Oben.UpdateHinweisRegiestunden();
        }
        internal void AddContent(StackLayout Parent, Action BaseAddContent)
        {
            UpdateHinweisRegiestunden();
            // The view is added before BaseAddContent runs, so it sits above the base content in
            // Parent.
            Parent.Children.Add(m_Oben);
            BaseAddContent();
        }

        internal static void AddContent(ref CHinweisRegiestundenHelper HinweisRegiestunden, StackLayout Parent, CBautagebuchDoc Bautagebuch, Action BaseAddContent)
        {
            // Only the first call builds the helper; the ref parameter hands it back to the caller
            // for reuse.
            if (HinweisRegiestunden == null)
            {
                HinweisRegiestunden = new CHinweisRegiestundenHelper(Bautagebuch);
            }
            HinweisRegiestunden.AddContent(Parent, BaseAddContent);
        }
    }
}
