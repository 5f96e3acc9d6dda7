/*
 * Holds working copies of the multi-user options, read from CMultiUserOptions when the tab is
 * built, and offers one content frame as its page. OnUpdateData checks the frame's controls in
 * order and returns a failure before writing anything if a check fails. When all checks pass, it
 * writes the values back to CMultiUserOptions and queues them for saving.
 */
using System.Collections.Generic;
using Xamarin.Forms;

using ObbeNex.Controls;
using LibAuftrag.NFC;
using ObbeNex.Base;
using Common = ObbeNex.Base.CCommon;
using Zugverw = WebServerBase.Zugangsdaten.CZugangsdaten;
using ObbeNex.DocView;
using ObbeNex.Pages;

namespace LibAuftrag.Pages
{
    public class CTabHeaderCtrlItem_KonfigurationMultiUser : CTabPageKonfigurationBase
    {
        internal CFrameContent_KonfigurationMultiUser m_Content_KonfigurationMultiUser;

        /// <summary>
        /// The content frame uses these texts too, so its alerts and the save-time errors say the
        /// same thing.
        /// </summary>
        public const string m_strNFCNotAvailable = "Dieses Gerät unterstützt kein NFC.";
        public const string m_strNFCNotEnabled = "Dieses Gerät unterstützt NFC, es ist aber deaktiviert.";
        public const string m_strNFCAnmeldungDeaktiviert = "Anmeldung via NFC ist deaktiviert.";

        /// <summary>
        /// These are read once, when the tab is built, so later changes to CMultiUserOptions do not
        /// update them.
        /// </summary>
        internal bool m_bEnabled = CMultiUserOptions.m_bEnabled;
        internal bool m_bLogoutTaeglich = CMultiUserOptions.m_bLogoutTaeglich;
        internal int m_LogoutNachMinuten = CMultiUserOptions.m_LogoutNachMinuten;
        internal bool m_bAnmeldungNFCEnabled = CMultiUserOptions.m_bAnmeldungNFCEnabled;
        
        public CTabHeaderCtrlItem_KonfigurationMultiUser(PageKonfigurationBase _Parent)
            : base(_Parent, "Mehrbenutzer", null)
        {
            m_Content_KonfigurationMultiUser = new CFrameContent_KonfigurationMultiUser(this);
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            content.Add(m_Content_KonfigurationMultiUser);
        }

        /// <summary>
        /// The password is needed when multi-user is being turned on or is already on, so turning
        /// it off needs the password too.
        /// </summary>
        public override CSuccessResult OnUpdateData()
        {
            if (m_Content_KonfigurationMultiUser.m_CheckMultiUser.IsChecked || CMultiUserOptions.m_bEnabled)
            {
                if (Zugverw.Current.m_Password != m_Content_KonfigurationMultiUser.m_EntryPassword.m_Value)
                {
                    return CSuccessResult.Fehler("Passwort nicht korrekt.");
                }
            }

            if (m_Content_KonfigurationMultiUser.m_CheckMultiUser.IsChecked)
            {
                // An empty entry means 0, which matches the form showing 0 as empty.
                if (string.IsNullOrEmpty(m_Content_KonfigurationMultiUser.m_EntryLogoutDauer.m_Value))
                {
                    m_LogoutNachMinuten = 0;
                }
                else if ((!int.TryParse(m_Content_KonfigurationMultiUser.m_EntryLogoutDauer.m_Value, out m_LogoutNachMinuten) ||
                    m_LogoutNachMinuten < 0))
                {
                    return CSuccessResult.Fehler("Bitte eine korrekte Zahl für die Logout-Dauer eingeben.");
                }

                // At least one automatic logout is required. Daily unchecked together with 0
                // minutes fails, while daily checked with 0 minutes passes.
                if (!m_Content_KonfigurationMultiUser.m_CheckLogOutTaeglich.IsChecked && m_LogoutNachMinuten == 0)
                {
                    return CSuccessResult.Fehler("Bitte eine Option für automatisches Logout vorgeben.");
                }

                if (m_Content_KonfigurationMultiUser.m_CheckAnmeldungNFC.IsChecked)
                {
                    // The NFC checks run again at save time, since NFC may have been turned off
                    // after the box was checked.
                    if (!CNFCHelper.IsAvailable)
                    {
                        return CSuccessResult.Fehler(m_strNFCNotAvailable);
                    }

                    if (!CNFCHelper.IsEnabled)
                    {
                        return CSuccessResult.Fehler(m_strNFCNotEnabled);
                    }
                }

                CMultiUserOptions.m_bAnmeldungNFCEnabled = m_Content_KonfigurationMultiUser.m_CheckAnmeldungNFC.IsChecked;
                CMultiUserOptions.m_bLogoutTaeglich = m_Content_KonfigurationMultiUser.m_CheckLogOutTaeglich.IsChecked;
                CMultiUserOptions.m_LogoutNachMinuten = m_LogoutNachMinuten;
            }
            else //Mehrbenutzer deaktieren. Daten fuer st. angemeldeten Benutzer loeschen.
            {
                // Only NFC and the stored login are cleared. The daily and minutes settings keep
                // their last values.
                CMultiUserOptions.m_bAnmeldungNFCEnabled = false;
                CMultiUserOptions.m_UserPwdLoggedIn = "";
                CMultiUserOptions.m_UserNameLoggedIn = "";
            }

            // Stored after the other checks, so the on/off state only changes when they all pass.
            CMultiUserOptions.m_bEnabled = m_Content_KonfigurationMultiUser.m_CheckMultiUser.IsChecked;

            // The page saves the options later, after this method has written the values.
            m_Parent.AddForSave(CMultiUserOptions.Current);

            return CSuccessResult.OK();
        }
    }
}
