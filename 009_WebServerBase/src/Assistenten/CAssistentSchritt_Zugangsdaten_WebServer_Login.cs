/*
 * Collects the login and password for a web server connection, and is shown only while the
 * connection type chosen on the parent page is WebServer. Before the step can be left, the login
 * and then the password must pass DDX, and only then does the base check run. The scan frame can
 * start OnScanneQRCode, which reads a QR code's text into the login, URL and fingerprint fields on
 * the parent page. It then presses the wizard's button 1 once or twice, so that the wizard ends on
 * the connection test step.
 */
using ObbeNex;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Foto;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using WebServerBase.Zugangsdaten;



namespace WebServerBase.Assistenten
{
    /// <summary>
    /// Assistentseite für die Eingabe der Login-Daten des Web-Servers
    /// </summary>
    public class CAssistentSchritt_Zugangsdaten_WebServer_Login : CAssistentSchritt_BaseDialog
    {
        public CDialogFrame_EingabeString m_Login = new CDialogFrame_EingabeString("", "Login", false);
        public CDialogFrame_EingabeString m_Password = new CDialogFrame_EingabeString("", "Passwort", false);

        CDialogFrame_Scannen m_DlgFrameScannen;
        CAssistentMainPage_Zugangsdaten m_PageZugangsdaten;


        /// <summary>
        /// Reads the selection from the parent's type step, so the step hides itself as soon as
        /// another connection type is chosen there.
        /// </summary>
        public override bool IsVisible()
        {
            return m_PageZugangsdaten.m_Type.m_TypeEingabe.m_Typ == T_VerbindungsTyp.WebServer;
        }

        /// <summary>
        /// Änderungsdialog
        /// </summary>
        /// <param name="_Parent"></param>
        public CAssistentSchritt_Zugangsdaten_WebServer_Login(CAssistentMainPage_Zugangsdaten _Parent) 
            : base(_Parent, "Login")
        {
            m_Password.SetPasswordMode( true );

            m_PageZugangsdaten = _Parent;

            // The scan frame is given this step as its owner.
            m_DlgFrameScannen = new CDialogFrame_Scannen(this);
        }

        protected override async void GetContentList(List<CDialogFrame> content)
        {
            content.Add(m_Login);
            content.Add(m_Password);
            // The scan frame is in the list before the caller builds the step from it; it is hidden
            // when no camera is reported.
            content.Add(m_DlgFrameScannen);
            m_DlgFrameScannen.IsVisible = await CFotoHelper.IsCameraAvailable();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so a login error is reported even if
        /// the password is also wrong; base.CanLeave is asked only when both entries succeed.
        /// </summary>
        public override Task<CSuccessResult> CanLeave()
        {
             CSuccessResult result = m_Login.DDX();
            if (!CSuccessResult.Success(result)) return Task.FromResult(result);

            result = m_Password.DDX();
            if (!CSuccessResult.Success(result)) return Task.FromResult(result);

            return base.CanLeave();
        }

        /// <summary>
        /// Returns true and puts the rest of the line into Value when Zeile starts with Title; for
        /// example "Login: abc" with "Login: " gives "abc". When it returns false, Value is left
        /// unchanged.
        /// </summary>
        static bool GetValue(string Zeile, string Title, ref string Value)
        {
            if (!Zeile.StartsWith(Title))
                return false;

            Value = Zeile.Substring(Title.Length);

            return true;
        }


        internal void OnScanneQRCode()
        {
            CScanneQRCode.OnScanneQRCode(
                m_PageZugangsdaten,
                (string Text) =>
                {
                    string[] lines = Text.Split('\n');
                    // The text needs a header line, a version line and at least one more line, so
                    // a text with only "MF Login" and "001" is rejected.
                    if (lines.Length <= 2) return CSuccessResult.Fehler("unbekanntes Format");
                    if (!lines[0].Trim().Equals("MF Login")) return CSuccessResult.Fehler("unbekanntes Format");
                    if (!lines[1].Trim().Equals("001")) return CSuccessResult.Fehler("unbekanntes Format");

                    for (int li = 2; li < lines.Length; li++)
                    {
                        // Because the split is only on '\n', Trim also removes a trailing '\r'
                        // from CRLF text, and it removes surrounding spaces from the value.
                        var line = lines[li].Trim();

                        if (string.IsNullOrEmpty(line)) continue;

                        string Value = "";
                        if ( GetValue(line, "Login: ", ref Value))
                            m_PageZugangsdaten.m_Login.m_Login.m_Value = Value;
                        else if ( GetValue(line, "Passwort: ", ref Value))
                            m_PageZugangsdaten.m_Login.m_Password.m_Value = Value;
                        else if (GetValue(line, "URL1: ", ref Value))
                            m_PageZugangsdaten.m_URL.m_URL1.m_Value = Value;
                        else if (GetValue(line, "URL2: ", ref Value))
                            m_PageZugangsdaten.m_URL.m_URL2.m_Value = Value;
                        else if (GetValue(line, "Fingerprint: ", ref Value))
                        {
                            // A single fingerprint line is written to the fingerprints of both
                            // URLs.
                            m_PageZugangsdaten.m_URL.m_URL1Fingerprint.m_Value = Value;
                            m_PageZugangsdaten.m_URL.m_URL2Fingerprint.m_Value = Value;
                        }
                        else return CSuccessResult.Fehler("unbekanntes Format " + lines[li]);

                    }

                    /// Verbindungstest starten
                    m_PageZugangsdaten.OnButtonClicked(1);

                    // If the first press left the wizard on the URL step, a second press moves it
                    // on; after that the connection test step is expected, and anything else
                    // triggers the assert.
                    if (m_PageZugangsdaten.m_CurrentAssistentSchritt == m_PageZugangsdaten.m_URL)
                        m_PageZugangsdaten.OnButtonClicked(1);

                    if (m_PageZugangsdaten.m_CurrentAssistentSchritt != m_PageZugangsdaten.m_Verbindungstest)
                        CObject.ASSERT(false);


                    return CSuccessResult.OK();
                }
                );
        }


    } // CAssistentSchritt_Zugangsdaten_WebServer_Login
}
