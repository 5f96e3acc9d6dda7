/*
 * Drives NFC tag scanning on a Xamarin.Forms page. The abstract helper sets up the plugin's German
 * messages once for all instances and adds a waiting label plus a scan button to the page. It
 * starts listening right away when NFC login is enabled and the device supports it. Handler
 * subscription and StopListening are tied to one flag, so stopping twice is harmless. The
 * registration subclass writes each read serial number to its page and leaves the page when an iOS
 * reading session is cancelled. PageRegisterNFCTag checks password, login and serial number before
 * it opens the registration assistant.
 */
using LibAuftrag.XMLElement;
using Plugin.NFC;
using System;
using Xamarin.Forms;

namespace LibAuftrag.NFC
{
    /// <summary>
    /// Die Klasse hält NFC-Daten vorrätig für die Einmalanmeldung und das Behandeln der darlich gehaltenen NFC-Tags
    /// </summary>
    abstract class CBehandleNFCTagHelper
    {
        /// <summary>
        /// True while this instance's handlers are attached; it guards the unsubscribe path so
        /// stopping when not started does nothing.
        /// </summary>
        private bool m_bNFCEventAdded;
        private Label m_LblWarteAufNFCTag;
        internal Button m_BtnStarteNFCListening;
        /// <summary>
        /// Static, so the configuration is built and applied only on the first AddViews call of any
        /// instance.
        /// </summary>
        static NfcConfiguration m_NfcConfiguration = null;

        /// <summary>
        /// Die abstrakte Methode wird aufgerufen, wenn ein Tag erkannt wird
        /// </summary>
        abstract protected void OnMessageReceived(string SerialNumber);

        /// <summary>
        /// Die abtrakte Methode wird aufgerufen, wenn das NFC-Auslesen abgebrochen wird.
        /// </summary>
        abstract protected void OnReadingSessionCancelled();

        /// <summary>
        /// Der Konstruktor. Hier werden der Knopf und der Wartehinweis erzeugt.
        /// </summary>
        internal CBehandleNFCTagHelper()
        {
            m_BtnStarteNFCListening = ObbeNex.Base.CCommon.CreateButton("Scanne NFC", OnScanneNFC);
            // The button starts hidden.
            m_BtnStarteNFCListening.IsVisible = false;
            m_LblWarteAufNFCTag = ObbeNex.Base.CCommon.CreateTextLabel("warte auf NFC-Tag");
        }

        /// <summary>
        /// Anzahl mit NFCListening registrierten (damit Fehlerabfragen einfacher werden)
        /// </summary>
        static int m_nCountRegistered = 0;

        /// <summary>
        /// Die Views in Parent werden befüllt abhängig von der Möglichkeit, NFC anzuwenden und abhängig vom Wunsch Feld, das via NFC angemeldet wird
        /// </summary>
        internal void AddViews(StackLayout Parent, bool bAnmeldungNFCEnabled)
        {
            if (m_NfcConfiguration == null)
            {
                m_NfcConfiguration = new NfcConfiguration
                {
                    Messages = new UserDefinedMessages
                    {
                        NFCSessionInvalidated = "Sitzung ungültig.",
                        NFCSessionInvalidatedButton = "OK",
                        NFCWritingNotSupported = "Das Schreiben von NFC-Tags wird von diesem Gerät nicht unterstützt.",
                        NFCDialogAlertMessage = "Bitte halten Sie Ihr Telefon in die Nähe eines NFC-Tags.",
                        NFCErrorRead = "Lesefehler. Bitte versuchen Sie es erneut.",
                        NFCErrorEmptyTag = "Das NFC-Tag ist leer.",
                        NFCErrorReadOnlyTag = "Das NFC-Tag ist nicht beschreibbar.",
                        NFCErrorCapacityTag = "Die Kapazität des NFC-Tags reicht nicht aus.",
                        NFCErrorMissingTag = "Das NFC-Tag fehlt.",
                        NFCErrorMissingTagInfo = "NFC-Tag-Informationen fehlen: es gibt nichts zum Schreiben.",
                        NFCErrorNotSupportedTag = "Das NFC-Tag wird nicht unterstützt.",
                        NFCErrorNotCompliantTag = "Das NFC-Tag ist zu NDEF inkompatibel.",
                        NFCErrorWrite = "Es gibt nichts zum Schreiben.",
                        NFCSuccessRead = "Erfolgreich gelesen.",
                        NFCSuccessWrite = "Erfolgreich geschrieben.",
                        NFCSuccessClear = "Erfolgreich gelöscht.",
                        NFCSessionTimeout = "Sitzung abgelaufen."
                    }
                };
                CrossNFC.Current.SetConfiguration(m_NfcConfiguration);
            }
            // Stops any session left over from an earlier call before the views are rebuilt.
            Done();

            if (bAnmeldungNFCEnabled)
            {
                if (CNFCHelper.IsAvailable)
                {
                    // Only an available and enabled reader starts listening at once; both fallback
                    // branches show the same "not supported" text.
                    if (CNFCHelper.IsEnabled)
                    {
                        OnScanneNFC();
                        Parent.Children.Add(new BoxView() { Color = ObbeNex.Base.CColors.m_MFBlau, HeightRequest = 2 });
                        Parent.Children.Add(m_LblWarteAufNFCTag);
                        m_LblWarteAufNFCTag.IsVisible = true;
                        Parent.Children.Add(m_BtnStarteNFCListening);
                    }
                    else
                        Parent.Children.Add(ObbeNex.Base.CCommon.CreateTextLabel("Dieses Gerät unterstützt kein NFC."));
                }
                else
                    Parent.Children.Add(ObbeNex.Base.CCommon.CreateTextLabel("Dieses Gerät unterstützt kein NFC."));
            }
            else
                Parent.Children.Add(ObbeNex.Base.CCommon.CreateTextLabel("Anmeldung via NFC ist deaktiviert."));
        }

        /// <summary>
        /// Verarbeitung des Knopfdrucks: Starte NFCListening.
        /// Anmerkung: bei Fehlern muss das Reading auch beendet werden
        /// </summary>
        void OnScanneNFC()
        {
            // Stopping first keeps the handlers from being attached twice when the button is
            // pressed while already listening.
            DoneScanneNFC();
            m_bNFCEventAdded = true;
            CrossNFC.Current.OnMessageReceived += OnMessageReceived_H;
            CrossNFC.Current.OniOSReadingSessionCancelled += OnReadingSessionCancelled_H;
            CrossNFC.Current.StartListening();
            m_nCountRegistered++;
        }

        /// <summary>
        /// Stoppe die NFC-Aktivität, falls diese vorher gestartet wurde
        /// </summary>
        internal void DoneScanneNFC()
        {
            // Detaches exactly the handlers attached in OnScanneNFC and stops listening only when
            // a session was started.
            if (m_bNFCEventAdded)
            {
                m_bNFCEventAdded = false;
                CrossNFC.Current.OnMessageReceived -= OnMessageReceived_H;
                CrossNFC.Current.OniOSReadingSessionCancelled -= OnReadingSessionCancelled_H;
                CrossNFC.Current.StopListening();
                m_nCountRegistered--;
                m_LblWarteAufNFCTag.IsVisible = true;
            }
        }

        /// <summary>
        /// Rufe fürt die Beendigung -> Eingabe per NFC ist nicht mehr möglich
        /// </summary>
        internal void Done()
        {
            DoneScanneNFC();
            // Hides the waiting label after the stop, whichever state DoneScanneNFC left it in.
            m_LblWarteAufNFCTag.IsVisible = false;
        }

        /// <summary>
        /// Callback bei erkanntem NFC-Tag
        /// </summary>
        private void OnMessageReceived_H(ITagInfo tagInfo)
        {
            // Only the tag's serial number reaches subclasses; message content is not passed on.
            OnMessageReceived(tagInfo.SerialNumber);
        }

        private void OnReadingSessionCancelled_H(object sender, EventArgs e)
        {
            // The label is hidden before the subclass reacts, since no tag is expected any more.
            m_LblWarteAufNFCTag.IsVisible = false;
            OnReadingSessionCancelled();
        }
    }

    /// <summary>
    /// Wenn ein NFC-Tag erkannt wird, soll die Seriennummer als Text erscheinen.
    /// Wenn anderswo noch die NFC-Funktion geführt wird, so ist dieses Feld abzuschalten.
    /// </summary>
    class CBehandleNFCTagHelper_RegisterNFCTag : CBehandleNFCTagHelper
    {
        PageRegisterNFCTag m_Parent;
        internal CBehandleNFCTagHelper_RegisterNFCTag(PageRegisterNFCTag _Parent)
        {
            m_Parent = _Parent;
        }

        /// <summary>
        /// Zeige die Seriennummer des Tags als Text an
        /// </summary>
        override protected void OnMessageReceived(string SerialNumber)
        {
            // The serial number shown here is what OnRegister checks before registering.
            m_Parent.m_LabelSerialNumber.Text = SerialNumber;
        }

        /// <summary>
        /// Die Seite wird beendet
        /// </summary>
        override protected void OnReadingSessionCancelled()
        {
            // Listening stops before the page is popped, so no handlers remain attached to a page
            // that has closed.
            DoneScanneNFC();
            m_Parent.Navigation.PopAsync();
        }
    }

    /// <summary>
    /// Page that collects login, password and the serial number of a presented tag for registration
    /// at the web server.
    /// </summary>
    class PageRegisterNFCTag : ObbeNex.DocView.CBaseView
    {
        public Label m_LabelSerialNumber;

        public ObbeNex.Controls.CDialogFrame_EingabeString m_Login = new ObbeNex.Controls.CDialogFrame_EingabeString("", "Für Benutzer-Login", false);

        public ObbeNex.Controls.CDialogFrame_EingabeString m_Password = new ObbeNex.Controls.CDialogFrame_EingabeString("", "Benutzer-Passwort", false);
        CBehandleNFCTagHelper_RegisterNFCTag NFCHelper;

        internal PageRegisterNFCTag()
        {
            NFCHelper = new CBehandleNFCTagHelper_RegisterNFCTag(this);
            // Masks the password input.
            m_Password.SetPasswordMode(true);
            m_LabelSerialNumber = ObbeNex.Base.CCommon.CreateTextLabel("");
        }

        protected override System.Threading.Tasks.Task<bool> BehandleMultiUserLogin()
        {
            // This page does not handle multi-user login.
            return System.Threading.Tasks.Task.FromResult(false);
        }

        protected override void AddContent(bool bIsHoriz, Xamarin.Forms.StackLayout Parent)
        {
            Parent.Children.Add(ObbeNex.Base.CCommon.CreateLabel("Registriere NFC Tag am MF WebServer"));
            Parent.Children.Add(m_Login.GetMainView());
            Parent.Children.Add(m_Password.GetMainView());
            Parent.Children.Add(ObbeNex.Base.CCommon.CreateTextLabel("NFC Seriennummer"));
            Parent.Children.Add(m_LabelSerialNumber);
            Parent.Children.Add(ObbeNex.Base.CCommon.CreateButton("Registrieren", OnRegister));
            // Passing true means listening starts as soon as the content is built, provided NFC is
            // available.
            NFCHelper.AddViews(Parent, true);
        }

        internal async void OnRegister()
        {
            // Checks run in the order password, login, then serial number; the first empty one
            // raises an alert and stops the registration.
            if (string.IsNullOrEmpty(m_Password.m_Value))
            {
                await DisplayAlert("Achtung", "Bitte Passwort eingeben.", "OK");
                return;
            }
            if (string.IsNullOrEmpty(m_Login.m_Value))
            {
                await DisplayAlert("Achtung", "Bitte Login eingeben.", "OK");
                return;
            }
            if (string.IsNullOrEmpty(m_LabelSerialNumber.Text))
            {
                await DisplayAlert("Achtung", "Bitte NFC-Tag vorhalten.", "OK");
                return;
            }

            // NFC is stopped before the assistant opens, so no tag read can change the serial
            // number during registration.
            NFCHelper.Done();

            await StartNewPage(new CAssistentMainPage_Aktualisierung_RegisterNFC(this), true);
            // Removing this page after the assistant opens means going back skips the entry form.
            Navigation.RemovePage(this);
        }

        public override string GetPageSubTitle()
        {
            return "NFC Tag registrieren";
        }

        protected override async System.Threading.Tasks.Task CloseNow()
        {
            // Stops NFC before the base close so that no handlers outlive the page.
            NFCHelper.Done();
            await base.CloseNow();
        }
    }
}
