/*
 * Connects NFC scanning to the multi-user login view. A scanned tag sets the login to the fixed
 * value "ViaNFC" and the password to the tag's serial number, then starts the normal login on the
 * main thread. When the reading session is cancelled, scanning is ended and the button that
 * restarts listening is shown again.
 */
using LibAuftrag.NFC;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
    internal class CBehandleNFCTagHelper_MultiUserLoginView : CBehandleNFCTagHelper
    {
        #region Funktionen

        internal CBehandleNFCTagHelper_MultiUserLoginView(CMultiUserLoginView _Parent)
        {
            m_Parent = _Parent;
        }

        #endregion

        #region implementierte Funktionen

        protected override void OnMessageReceived(string SerialNumber)
        {
            m_Parent.m_Login.m_Value = "ViaNFC";
            m_Parent.m_Password.m_Value= SerialNumber;

            // GUI Änderung in Haupttread senden
            Device.BeginInvokeOnMainThread(() =>
            {
                // OnLogin still checks that both fields are filled before the assistant opens.
                m_Parent.OnLogin();
            });
        }

        protected override void OnReadingSessionCancelled()
        {
            DoneScanneNFC();
            m_Parent.NFCHelper.m_BtnStarteNFCListening.IsVisible = true;
        }


        #endregion

        #region Option

        private CMultiUserLoginView m_Parent;

        #endregion

    }
}
