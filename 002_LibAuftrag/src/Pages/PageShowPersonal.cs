/*
 * Shows the personnel entries of a CMFAuftragView as name/value text rows. On a web-server
 * connection it also adds an edit button that opens CEditMitAng_EingabeView. The button appears
 * only if the view marks the user as Bauleiter and the access rights allow changes for Bauleiter,
 * or the same two conditions hold for Vorarbeiter.
 */
using LibAuftrag.Base;
using LibAuftrag.Datenaktualisierung;
using LibAuftrag.DocView;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.ValueConverter;
using System.Collections.Generic;

namespace LibAuftrag.Pages
{
    class PageShowPersonal : CContentView
    {
        internal CMFAuftragView m_MFAuftragView;

		public PageShowPersonal(CMFAuftragView _MFAuftragView)
        {
            m_MFAuftragView = _MFAuftragView;
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            // Each (name, wert) pair becomes one row, in the order m_TextPersonal yields them.
            foreach ((string name, string wert) in m_MFAuftragView.m_TextPersonal)
            {
                content.Add(new CFrameContent_SimpleText(this, name, wert));
            }
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();

            if (WebServerBase.Zugangsdaten.CZugangsdaten.IstVerbindungsTypWebServer)
            {
                // Either role condition alone is enough; a user who is both Bauleiter and
                // Vorarbeiter still gets only one button.
                if ((m_MFAuftragView.m_bBinBauleiter && CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bAenderungenErlaubenFuer_Bauleiter.m_Value) ||
                    ((m_MFAuftragView.m_bBinVorarbeiter && CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bAenderungenErlaubenFuer_Vorarbeiter.m_Value)))
                {
                    AddShortcutImageButton("ic_edit.png", OnEdit);
                }
            }
        }

        async void OnEdit()
        {
            await StartNewPage(new CEditMitAng_EingabeView(this), true);
        }
    }
}
