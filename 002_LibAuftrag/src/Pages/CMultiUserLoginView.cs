/*
 * Replaces the content of a host page with a multi-user login screen and keeps the previous
 * content in m_OldContent. Only a web server connection gets the login and password fields, the
 * Login and Zugangsdaten ändern buttons and the NFC views; otherwise a red notice is shown. Login
 * checks that both fields are filled and opens the multi-user update assistant, which reads the
 * same fields again. Changing the access data is allowed only when both entries equal the stored
 * access data of the main user.
 */
using System;
using System.Threading.Tasks;
using ObbeNex.Pages;

using ObbeNex.Controls;
using Xamarin.Forms;
using ObbeNex.Base;

using WebServerBase.Zugangsdaten;
using ObbeNex.AssistentBase;
using LibAuftrag.NFC;

namespace LibAuftrag.Pages
{
    public class CMultiUserLoginView
    {
        #region eigene Eingabeelemente

       /// <summary>
       /// These fields are read later by the download task and by SetLoggedInData through the
       /// parent chain. The NFC helper writes them when a tag is scanned.
       /// </summary>
       public CDialogFrame_EingabeString m_Login = new CDialogFrame_EingabeString("", "Login", false);
       public CDialogFrame_EingabeString m_Password = new CDialogFrame_EingabeString("", "Passwort", false);

 
        #endregion

        #region eigene Funktionen ...

        public CMultiUserLoginView(PageBaseWithProgress _Parent)
        {
            m_Password.SetPasswordMode(true);
            m_Parent = _Parent;
            // Created before the layout because its NFC views are added to the layout below.
            NFCHelper = new CBehandleNFCTagHelper_MultiUserLoginView(this);
            
            StackLayout Main = new StackLayout() { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = CColors.m_ColorWindowBackground };

            CToolbarWithMenuAndTitle Toolbar = new CToolbarWithMenuAndTitle(m_Parent)
            {
                m_bHasMenuOption = false
            };
            Toolbar.UpdateMainTitle(m_Parent.GetPageTitle());
            Toolbar.UpdateSubTitle("Mehrbenutzer Login");

            Main.Children.Add(Toolbar.GetMainView());

            StackLayout m_StackLayoutMain = new StackLayout() { Padding = 10, Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = CColors.m_ColorWindowBackground };
            Main.Children.Add(m_StackLayoutMain);

            if (CZugangsdaten.IstVerbindungsTypWebServer)
            {
                m_StackLayoutMain.Children.Add(m_Login.GetMainView());
                m_StackLayoutMain.Children.Add(m_Password.GetMainView());

                m_StackLayoutMain.Children.Add(CCommon.CreateButton("Login", OnLogin));
                m_StackLayoutMain.Children.Add(CCommon.CreateButton("Zugangsdaten ändern", OnZugangsdatenAendern));

                NFCHelper.AddViews(m_StackLayoutMain, CMultiUserOptions.m_bAnmeldungNFCEnabled);
                m_StackLayoutMain.Children.Add(new BoxView() { Color = Color.Transparent, VerticalOptions = LayoutOptions.FillAndExpand });

                // The Neuer NFC-Tag button appears only when NFC login is enabled in the options
                // and NFC is both available and enabled on the device.
                if (CMultiUserOptions.m_bAnmeldungNFCEnabled)
                {
                    if (CNFCHelper.IsAvailable && CNFCHelper.IsEnabled)
                    {
                        m_StackLayoutMain.Children.Add(CCommon.CreateButton("Neuer NFC-Tag", OnRegisterNFCTag));
                    }                    
                }
            }
            else
            {
                Label EditLogin = CCommon.CreateTextLabel("Es werden nur Verbindungen via MF WebServer unterstützt.");
                EditLogin.TextColor = CColors.m_GetRedColor;
                m_StackLayoutMain.Children.Add(EditLogin);
            }

            m_OldContent = m_Parent.Content;
            m_Parent.Content = Main;
        }

        void OnRegisterNFCTag()
        {
            NFCHelper.DoneScanneNFC();
            m_Parent.StartNewPage(new PageRegisterNFCTag(), true);
        }

        private async Task<bool> CheckEingabeDaten(string strBittePasswortEingeben, string strBitteLoginEingeben)
        {
            // The password is checked first, so when both fields are empty only the password
            // message appears.
            if (string.IsNullOrEmpty(m_Password.m_Value))
            {
                await m_Parent.DisplayAlert("Achtung", strBittePasswortEingeben, "OK");
                return false;
            }

            if (string.IsNullOrEmpty(m_Login.m_Value))
            {
                await m_Parent.DisplayAlert("Achtung", strBitteLoginEingeben, "OK");
                return false;
            }

            return true;
        }

        private async void OnZugangsdatenAendern()
        {
            if (!await CheckEingabeDaten("Bitte Passwort für den Hauptbenutzer eingeben.", "Bitte Login für den Hauptbenutzer eingeben."))
                return;

            // Both entries must equal CZugangsdaten.Current. A mismatch in either one is refused.
            if (CZugangsdaten.Current.m_Login != m_Login.m_Value || CZugangsdaten.Current.m_Password != m_Password.m_Value)
            {
                await m_Parent.DisplayAlert("Achtung", "Nur der Hauptbnutzer darf Zugangsdaten ändern.", "OK");
                return;
            }
            
            // The fields are cleared before the access data assistant opens, so the main user's
            // credentials do not stay in the login form.
            m_Login.m_Value = "";
            m_Password.m_Value = "";
            m_Parent.StartNewPage(new CAssistentMainPage_MultiUserZugangsdatenAendern(), true);
        }

        internal async void OnLogin()
        {
            if (!await CheckEingabeDaten("Bitte Passwort eingeben.", "Bitte Login eingeben.")) return;
            // NFCHelper.Done is called before the assistant starts. The assistant gets this view
            // as its parent and reads m_Login and m_Password from it again during the access
            // check.
            NFCHelper.Done();
            m_Parent.StartNewPage(new CAssistentMainPage_Aktualisierung_MultiUser(this), true);
        }

        #endregion

        #region Option

        public View m_OldContent;
        private PageBaseWithProgress m_Parent;
        internal CBehandleNFCTagHelper_MultiUserLoginView NFCHelper;

        #endregion

    }
}
