/*
 * Lets the user point the app at a mobile converter by scanning a QR code or typing an address,
 * and then opens the update page it was given. CConnectMobilKonverterConfigData remembers the last
 * address under "MobilKonverter"/"IP" and loads it once, on first use. The page lists the update
 * page's instructions, a scan button, an entry filled with the last address, and a start button.
 * Both the scan and the start button lead to OnStarten, which validates through CanLeave. On
 * success, CanLeave overwrites the stored access data with this address and blanks the second URL,
 * login and password. It also remembers the address, after which the update page is pushed and
 * this page is removed from navigation.
 */
using System;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.Pages;
using WebServerBase.Assistenten;
using Xamarin.Forms;
using System.Collections.Generic;
using WebServerBase.Zugangsdaten;

namespace FenveLio.MobilMini.Datenaktualisierung
{
    //=========================================================
    class CConnectMobilKonverterConfigData : CAppProperties
    //---------------------------------------------------------
    {
        /// <summary>
        /// Last address entered, stored under "IP" with an empty default.
        /// </summary>
        public CAppPropertyString m_PropLastIP;

        /// <summary>
        /// Created and loaded on the first read of Current, then reused for the rest of the run.
        /// </summary>
        private static CConnectMobilKonverterConfigData _Current = null;

        //-------------------------------------------------
        private CConnectMobilKonverterConfigData()
            : base("MobilKonverter")
        //-------------------------------------------------
        {
            m_PropLastIP = new CAppPropertyString(this, "IP", "");
        }

        //-------------------------------------------------
        public static CConnectMobilKonverterConfigData Current
        //-------------------------------------------------
        {
            get
            {
                if (_Current == null)
                {
                    _Current = new CConnectMobilKonverterConfigData();
                    // Loaded only once; later changes live in memory and are written by SaveAsync.
                    _Current.LoadNow();
                }
                return _Current;
            }
        }
    }



    //=========================================================
    public class CConnectMobilKonverter : PageBaseWithProgress
    //---------------------------------------------------------
    {
        CAssistentMainPage_Aktualisierung m_NewPage;
        Entry m_IPAdresse;

        /// <summary>
        /// A QR text must start with this prefix, and everything after it is taken as the host and
        /// port.
        /// </summary>
        private const string QRCodeIPPrefix = "MFPreaefixIPPort";

        //-------------------------------------------------
        public CConnectMobilKonverter(CAssistentMainPage_Aktualisierung _NewPage)
        //-------------------------------------------------
        {
            m_NewPage = _NewPage;
            m_bHasShortcutPageSchliessen = true;
        }



        //-------------------------------------------------
        protected override void AddContent(bool bIsHorizontal, StackLayout Parent)
        //-------------------------------------------------
        {
            List<string> HandlungsanweisungArray = new List<string>();
            m_NewPage.GetHandlungsanweisungSyncMitPCMobilKonverter(HandlungsanweisungArray);
            // The separator line is drawn only when there are instructions above it.
            if (HandlungsanweisungArray.Count > 0)
            {
                foreach (string Text in HandlungsanweisungArray)
                {
                    Parent.Children.Add(CCommon.CreateTextLabel(Text));
                }
                Parent.Children.Add(new BoxView { Color = CColors.m_MFBlau, HeightRequest = 2 });
            }

            Parent.Children.Add(new CStartButton("Scanne QR-Code", OnScanneQRCode).GetMainView(null));

            Parent.Children.Add(CCommon.CreateTextLabel("oder direkte Eingabe IP-Adresse:"));
            // Filled in with the last address that passed CanLeave.
            m_IPAdresse = CCommon.CreateEntry(CConnectMobilKonverterConfigData.Current.m_PropLastIP.m_Value);
            Parent.Children.Add(m_IPAdresse);
            Parent.Children.Add(new BoxView { Color = CColors.m_MFBlau, HeightRequest = 2 });

            Parent.Children.Add(new CStartButton("Starten", OnStarten).GetMainView(null));
        }


        //-------------------------------------------------
        private void OnScanneQRCode()
        //-------------------------------------------------
        {
            CScanneQRCode.OnScanneQRCode(this, (string Text) =>
            {
                // Any other text returns an error result and leaves the entry unchanged.
                if (Text.StartsWith(QRCodeIPPrefix))
                {
                    string IPPort = Text.Substring(QRCodeIPPrefix.Length);
                    m_IPAdresse.Text = "http://" + IPPort;
                    OnStarten();
                    return CSuccessResult.OK(null);
                }
                return CSuccessResult.Fehler("unbekanntes Format");
            });
        }

        //-------------------------------------------------
        private void OnStarten()
        //-------------------------------------------------
        {
            // On failure the alert is shown, and the page stays open for another try.
            if (CanLeave(out string Fehlermeldung) == false)
            {
                DisplayAlert("Achtung", Fehlermeldung, "OK");
                return;
            }

            // After the update page is pushed, this page is taken out of the navigation stack, so
            // going back skips it.
            StartNewPage(m_NewPage, true);
            Navigation.RemovePage(this);
        }

        //-------------------------------------------------
        public bool CanLeave(out string Fehlermeldung)
        //-------------------------------------------------
        {
            Fehlermeldung = "";
            if ((string.IsNullOrWhiteSpace(m_IPAdresse.Text) == true) || (Uri.TryCreate(m_IPAdresse.Text, UriKind.Absolute, out Uri Result) == false))
            {
                Fehlermeldung = "keine IP-Adresse eingegeben";
                return false;
            }
            // Despite its name, CanLeave changes stored state. On success it replaces the access
            // data, clearing the second URL, login and password, so only the address entered here
            // is left.
            CZugangsdaten.Current.m_Url1 = m_IPAdresse.Text;
            CZugangsdaten.Current.m_Url2 = "";
            CZugangsdaten.Current.m_Login = "";
            CZugangsdaten.Current.m_Password = "";
            CZugangsdaten.Current.SaveAsync();

            // Remembered so that the entry is filled with it the next time this page opens.
            CConnectMobilKonverterConfigData.Current.m_PropLastIP.m_Value = m_IPAdresse.Text;
            CConnectMobilKonverterConfigData.Current.SaveAsync();
            return true;
        }


    }
}
