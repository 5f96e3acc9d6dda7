using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;
using Xamarin.Forms;

namespace WebServerBase.Assistenten
{
    /// <summary>
    /// The access-data wizard: connection type, web server URLs, login, connection test. The
    /// entries are stored in CZugangsdaten when the connection test starts and on "Fertig".
    /// </summary>
    public class CAssistentMainPage_Zugangsdaten : CAssistentMainPage
    {
        public CAssistentSchritt_Zugangsdaten_Typ m_Type;
        public CAssistentSchritt_Zugangsdaten_WebServer_URL m_URL;
        public CAssistentSchritt_Zugangsdaten_WebServer_Login m_Login;
        public CAssistentSchritt_Zugangsdaten_Verbindungstest m_Verbindungstest;

        public CAssistentMainPage_Zugangsdaten() : base("Zugangsdaten")
        {
            CZugangsdaten Daten = CZugangsdaten.Current;
            m_Type = new CAssistentSchritt_Zugangsdaten_Typ(this);
            m_URL = new CAssistentSchritt_Zugangsdaten_WebServer_URL(this);
            m_Login = new CAssistentSchritt_Zugangsdaten_WebServer_Login(this);
            m_Verbindungstest = new CAssistentSchritt_Zugangsdaten_Verbindungstest(this);

            m_URL.m_URL1.m_Value = Daten.m_Url1;
            m_URL.m_URL2.m_Value = Daten.m_Url2;
            m_URL.m_URL1Fingerprint.m_Value = Daten.m_Url1ZertifikatFingerprint;
            m_URL.m_URL2Fingerprint.m_Value = Daten.m_Url2ZertifikatFingerprint;
            m_Login.m_Login.m_Value = Daten.m_Login;
            m_Login.m_Password.m_Value = Daten.m_Password;

            m_Schritte.Add(m_Type);
            m_Schritte.Add(m_URL);
            m_Schritte.Add(m_Login);
            m_Schritte.Add(m_Verbindungstest);
        }

        /// <summary>The PC program that serves as MobilKonverter, as the type choice names it.</summary>
        public virtual string GetNameMobilkonverter()
        {
            return "PC-Programm";
        }

        /// <summary>Null or empty when the type may be chosen, else the reason why not.</summary>
        public virtual Task<string> KannWaehlenVerbindungstyp(T_VerbindungsTyp m_Typ)
        {
            if (m_Typ < T_VerbindungsTyp.FirstItemType || m_Typ > T_VerbindungsTyp.LastItemType)
                return Task.FromResult("Bitte Verbindungstyp wählen.");
            return Task.FromResult<string>(null);
        }

        /// <summary>
        /// With the multi-user mode on, the logged-in user is logged out, because the session
        /// belonged to the old access data; true when that was done.
        /// </summary>
        protected virtual Task<bool> BehandleMultiUserLogin()
        {
            if (!CMultiUserOptions.m_bEnabled)
                return Task.FromResult(false);
            CMultiUserOptions.m_RealUserNameLoggedIn = "";
            return Task.FromResult(true);
        }

        /// <summary>Copies the entries into CZugangsdaten and saves them.</summary>
        internal Task<CSuccessResult> Uebernehmen()
        {
            CZugangsdaten Daten = CZugangsdaten.Current;
            Daten.m_VerbindungsTyp = m_Type.m_TypeEingabe.m_Typ;
            if (Daten.m_VerbindungsTyp == T_VerbindungsTyp.WebServer)
            {
                Daten.m_Url1 = m_URL.m_URL1.m_Value;
                Daten.m_Url2 = m_URL.m_URL2.m_Value;
                Daten.m_Url1ZertifikatFingerprint = m_URL.m_URL1Fingerprint.m_Value;
                Daten.m_Url2ZertifikatFingerprint = m_URL.m_URL2Fingerprint.m_Value;
                Daten.m_Login = m_Login.m_Login.m_Value;
                Daten.m_Password = m_Login.m_Password.m_Value;
            }
            return Daten.SaveAsync();
        }

        protected override async Task<CSuccessResult> OnFertig()
        {
            string Fehler = await KannWaehlenVerbindungstyp(m_Type.m_TypeEingabe.m_Typ);
            if (!string.IsNullOrEmpty(Fehler))
                return CSuccessResult.Fehler(Fehler);
            CSuccessResult Result = await Uebernehmen();
            if (!CSuccessResult.Success(Result))
                return Result;
            await BehandleMultiUserLogin();
            return CSuccessResult.OK();
        }
    }

    /// <summary>
    /// A wizard step made of dialog frames (GetContentList), shown one below the other.
    /// UpdateControls adjusts them whenever the step is shown.
    /// </summary>
    public abstract class CAssistentSchritt_BaseDialog : CAssistentSchritt
    {
        protected CAssistentSchritt_BaseDialog(CAssistentMainPage _Parent, string _Kurzbezeichnung) : base(_Parent, _Kurzbezeichnung)
        {
        }

        protected abstract void GetContentList(List<CDialogFrame> content);

        protected virtual void UpdateControls()
        {
            m_Parent?.UpdateButtons();
        }

        protected override View CreateContent()
        {
            var content = new List<CDialogFrame>();
            GetContentList(content);
            var Stack = new StackLayout();
            foreach (CDialogFrame Frame in content)
                Stack.Children.Add(Frame.GetMainView());
            return new ScrollView { Content = Stack };
        }

        protected override void OnFirstEnter()
        {
            UpdateControls();
        }

        public override void OnReEnter()
        {
            base.OnReEnter();
            UpdateControls();
        }
    }

    /// <summary>The connection type as radio buttons.</summary>
    public class CDialogFrame_VerbindungsTyp : CDialogFrame_Radiobuttons<T_VerbindungsTyp, CVerbindungsTypItem>
    {
        readonly CAssistentMainPage_Zugangsdaten m_Page;

        public CDialogFrame_VerbindungsTyp(CAssistentMainPage_Zugangsdaten _Page, T_VerbindungsTyp _Typ) : base(_Typ, "Verbindungstyp")
        {
            m_Page = _Page;
        }

        protected override List<CVerbindungsTypItem> GetData()
        {
            return CVerbindungsTypItem.GetListe(m_Page.GetNameMobilkonverter());
        }

        protected override T_VerbindungsTyp GetType(CVerbindungsTypItem Item)
        {
            return Item.m_Typ;
        }

        protected override bool IsEqual(T_VerbindungsTyp e1, T_VerbindungsTyp e2)
        {
            return e1 == e2;
        }

        /// <summary>The type decides which steps follow, so the buttons change with it.</summary>
        protected override void UpdateControls()
        {
            m_Page.UpdateButtons();
        }
    }

    /// <summary>First step: how the app reaches its data (web server, MobilKonverter, e-mail only).</summary>
    public class CAssistentSchritt_Zugangsdaten_Typ : CAssistentSchritt_BaseDialog
    {
        public CDialogFrame_VerbindungsTyp m_TypeEingabe;
        readonly CAssistentMainPage_Zugangsdaten m_Page;

        public CAssistentSchritt_Zugangsdaten_Typ(CAssistentMainPage_Zugangsdaten _Parent) : base(_Parent, "Verbindungstyp")
        {
            m_Page = _Parent;
            T_VerbindungsTyp Typ = CZugangsdaten.Current.m_VerbindungsTyp;
            m_TypeEingabe = new CDialogFrame_VerbindungsTyp(_Parent, Typ == T_VerbindungsTyp.Unbekannt ? T_VerbindungsTyp.WebServer : Typ);
        }

        protected override void GetContentList(List<CDialogFrame> content)
        {
            content.Add(m_TypeEingabe);
        }

        public override async Task<CSuccessResult> CanLeave()
        {
            string Fehler = await m_Page.KannWaehlenVerbindungstyp(m_TypeEingabe.m_Typ);
            if (!string.IsNullOrEmpty(Fehler))
                return CSuccessResult.Fehler(Fehler);
            return await base.CanLeave();
        }
    }

    /// <summary>
    /// Last step for a web server: stores the entries and tests both addresses; each test shows
    /// its result. Shown again, it tests again.
    /// </summary>
    public class CAssistentSchritt_Zugangsdaten_Verbindungstest : CAssistentSchritt_DatenaktualisierungBase
    {
        readonly CAssistentMainPage_Zugangsdaten m_Page;

        public CAssistentSchritt_Zugangsdaten_Verbindungstest(CAssistentMainPage_Zugangsdaten _Parent) : base(_Parent, "Verbindungstest")
        {
            m_Page = _Parent;
        }

        public override bool IsVisible()
        {
            return m_Page.m_Type.m_TypeEingabe.m_Typ == T_VerbindungsTyp.WebServer;
        }

        protected override void BuildAktualisierungen(List<CDatenaktualisierungBase> Array)
        {
            AddVerbindungstest(Array);
        }

        protected override void OnFirstEnter()
        {
            m_Page.Uebernehmen();
            base.OnFirstEnter();
        }

        public override void OnReEnter()
        {
            base.OnReEnter();
            m_Page.Uebernehmen();
            NeuStarten();
        }
    }

    /// <summary>The frame of the login step that fills the access data from an "MF Login" QR code.</summary>
    public class CDialogFrame_Scannen : CDialogFrame
    {
        readonly CAssistentSchritt_Zugangsdaten_WebServer_Login m_Schritt;

        public CDialogFrame_Scannen(CAssistentSchritt_Zugangsdaten_WebServer_Login _Schritt) : base("QR-Code")
        {
            m_Schritt = _Schritt;
        }

        protected override View CreateContent()
        {
            return CCommon.CreateButton("Zugangsdaten aus QR-Code übernehmen", m_Schritt.OnScanneQRCode);
        }
    }
}
