/*
 * Entry step for a main server URL, an optional alternative URL, and an optional certificate
 * fingerprint for each URL. The hint and each fingerprint field are shown only while IsHttps
 * accepts the matching URL. The URL frames call OnChangedHttps when an edit changes that result,
 * which reruns UpdateControls. Leaving requires both URLs to be valid and checks only the
 * fingerprint fields that are visible. On re-entry, each fingerprint field rebuilds an offer to
 * take over the last server certificate hash recorded by CDownloadImmediate.
 */
using ObbeNex;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Download;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using WebServerBase.Zugangsdaten;


namespace WebServerBase.Assistenten
{

    /// <summary>
    /// Assistentseite für die Eingabe der URLs des Web-Servers
    /// </summary>
    public class CAssistentSchritt_Zugangsdaten_WebServer_URL : CAssistentSchritt_BaseDialog
    {
        private const string strTitleURL1 = "Hauptverbindung";
        private const string strTitleURL2 = "alternative Verbindung";

        CAssistentMainPage_Zugangsdaten m_PageZugangsdaten;

        public CDialogFrame_EingabeURL m_URL1;
        public CDialogFrame_EingabeURL m_URL2;

        public CDialogFrame_SimpleText m_HinweistextFingerprint;

        public CDialogFrame_EingabeFingerprint m_URL1Fingerprint;
        public CDialogFrame_EingabeFingerprint m_URL2Fingerprint;

        /// <summary>
        /// Änderungsdialog
        /// </summary>
        /// <param name="_Parent"></param>
        public CAssistentSchritt_Zugangsdaten_WebServer_URL(CAssistentMainPage_Zugangsdaten _Parent)
            : base(_Parent, "URL")
        {
            m_URL1 = new CDialogFrame_EingabeURL(this, "URL " + strTitleURL1, false);
            // The alternative URL is created with empty input allowed, so IsValid accepts it when
            // it is left blank; the main URL is required.
            m_URL2 = new CDialogFrame_EingabeURL(this, "URL " + strTitleURL2, true);

            m_HinweistextFingerprint = new CDialogFrame_SimpleText("Optional Fingerabdruck Zertifikat",
                "Falls das Zertifikat des Servers nicht automatisch akzeptiert wird, können Sie den Fingerabdruck nachfolgend hinterlegen.");
            m_URL1Fingerprint = new CDialogFrame_EingabeFingerprint(this, strTitleURL1);
            m_URL2Fingerprint = new CDialogFrame_EingabeFingerprint(this, strTitleURL2);

            m_PageZugangsdaten = _Parent;
        }

        protected override void GetContentList(List<CDialogFrame> content)
        {
            content.Add(m_URL1);
            content.Add(m_URL2);

            content.Add(m_HinweistextFingerprint);
            content.Add(m_URL1Fingerprint);
            content.Add(m_URL2Fingerprint);
        }

        protected override void UpdateControls()
        {
            bool b1 = CDownloadImmediate.IsHttps(m_URL1.m_Value);
            bool b2 = CDownloadImmediate.IsHttps(m_URL2.m_Value);

            m_HinweistextFingerprint.IsVisible = b1 || b2;
            m_URL1Fingerprint.IsVisible = b1;
            m_URL2Fingerprint.IsVisible = b2;
        }

        /// <summary>
        /// Called by the URL frames when an edit switches a URL to or from https.
        /// </summary>
        public void OnChangedHttps()
        {
            UpdateControls();
        }

        public override bool IsVisible()
        {
            return m_PageZugangsdaten.m_Type.m_TypeEingabe.m_Typ == T_VerbindungsTyp.WebServer;
        }

        public override async Task<CSuccessResult> CanLeave()
        {
            CSuccessResult result = m_URL1.DDX();
            if (!CSuccessResult.Success(result)) return result;
            result = m_URL2.DDX();
            if (!CSuccessResult.Success(result)) return result;

            // A fingerprint field hidden because its URL is not https is not validated, so
            // whatever it contains cannot block leaving.
            if (m_URL1Fingerprint.IsVisible)
            {
                result = m_URL1Fingerprint.DDX();
                if (!CSuccessResult.Success(result)) return result;
            }

            if (m_URL2Fingerprint.IsVisible)
            {
                result = m_URL2Fingerprint.DDX();
                if (!CSuccessResult.Success(result)) return result;
            }


            return await base.CanLeave();
        }

        public override void OnReEnter()
        {
            base.OnReEnter();

            // Rebuilt on each re-entry so that the offered hash reflects the hash most recently
            // recorded by CDownloadImmediate, for example after a connection test.
            m_URL1Fingerprint.UpdateUI();
            m_URL2Fingerprint.UpdateUI();
        }



        public class CDialogFrame_EingabeURL : CDialogFrame_EingabeString
        {
            CAssistentSchritt_Zugangsdaten_WebServer_URL m_Parent;


            public CDialogFrame_EingabeURL(CAssistentSchritt_Zugangsdaten_WebServer_URL _Parent,
                string _FrameTitle,
                bool _bHabeLeereEingabe)
                : base("", _FrameTitle, _bHabeLeereEingabe)
            {
                m_Parent = _Parent;
            }

            /// <summary>
            /// Only a change in the https result reaches the step, so edits that keep the same
            /// result do not rerun UpdateControls.
            /// </summary>
            protected override void OnTextChangedListener(object sender, TextChangedEventArgs e)
            {
                bool b1 = CDownloadImmediate.IsHttps(e.OldTextValue);
                bool b2 = CDownloadImmediate.IsHttps(e.NewTextValue);
                if (b1 != b2)
                    m_Parent.OnChangedHttps();
            }

            public override CSuccessResult IsValid(string Val)
            {
                // An empty value passes only in frames created with empty input allowed; any other
                // value must be accepted by IsHttp or IsHttps.
                if (m_bHabeLeereEingabe && string.IsNullOrEmpty(Val))
                {
                    return CSuccessResult.OK();
                }

                bool b = CDownloadImmediate.IsHttp(Val);

                bool bs = CDownloadImmediate.IsHttps(Val);

                if (!b && !bs)
                {
                    return CSuccessResult.Fehler("Bitte Url beginnend mit http:// oder https:// eingeben.");
                }

                return CSuccessResult.OK();
            }
        }


        /// <summary>
        /// Optional fingerprint entry that can also offer the server's last certificate hash as a
        /// value to take over.
        /// </summary>
        public class CDialogFrame_EingabeFingerprint : CDialogFrame_EingabeString
        {
            CAssistentSchritt_Zugangsdaten_WebServer_URL m_Parent;
            int m_nInitialChildrenCount;

            public CDialogFrame_EingabeFingerprint(CAssistentSchritt_Zugangsdaten_WebServer_URL _Parent, string strFuer) 
                : base("Fingerabdruck für " + strFuer, "", true)
            {
                Main.Orientation = StackOrientation.Vertical;

                // Records how many children the base frame created, so UpdateUI can remove only
                // the ones it added itself.
                m_nInitialChildrenCount = Main.Children.Count;
                m_Parent = _Parent;
            }

            internal void UpdateUI()
            {
                // Removes the labels and button from the previous call, so repeated re-entries do
                // not stack duplicate offers.
                while (Main.Children.Count > m_nInitialChildrenCount)
                {
                    Main.Children.RemoveAt(m_nInitialChildrenCount);
                }

                // With no recorded hash, the field shows only its plain entry.
                if (!string.IsNullOrEmpty(CDownloadImmediate.m_LastServerCertHash))
                {
                    Main.Children.Add(new Label { Text = "Zuletzt vom Server gesendeter Fingerabdruck" });
                    Main.Children.Add(new Label { Text = CDownloadImmediate.m_LastServerCertHash });
                    // The button asks for confirmation first; answering NEIN leaves the value
                    // unchanged.
                    Main.Children.Add(CCommon.CreateTextLabelButton("übernehmen", async () =>
                    {
                        if (!await CObject.DoAlertYesNo("Bitte bestätigen Sie",
                                "Wollen Sie wirklich den Fingerabdruck übernehmen? Hiermit stimmen Sie zu, dass dieser Server akzeptiert wird.",
                                "JA",
                                "NEIN"))
                            return;

                        m_Value = CDownloadImmediate.m_LastServerCertHash;
                        // Reruns the parent's visibility update after the value is taken over.
                        m_Parent.UpdateControls();
                    })
                    .Decorations(TextDecorations.Underline)
                    .TextColor(CColors.m_GetBlueColor));
                }

            }

        }
    }
}
