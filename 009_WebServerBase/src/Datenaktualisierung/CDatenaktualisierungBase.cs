using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Download;
using WebServerBase.Assistenten;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>A step's status together with the text shown for it.</summary>
    public class CDatenaktualisierungStatus
    {
        public readonly CDatenaktualisierungBase m_Datenaktualisierung;
        public readonly T_DatenaktualisierungStatus m_Status;
        public readonly string m_Text;

        public CDatenaktualisierungStatus(CDatenaktualisierungBase _Datenaktualisierung, T_DatenaktualisierungStatus _Status, string _Text = "")
        {
            m_Datenaktualisierung = _Datenaktualisierung;
            m_Status = _Status;
            m_Text = _Text ?? "";
        }
    }

    /// <summary>
    /// One step of a data update. Its update step (m_Parent) starts it on a worker thread as soon
    /// as CanStartTaskNow allows; DoAktualisierung does the work and blocks on the transfers.
    /// </summary>
    public abstract class CDatenaktualisierungBase : IDatenaktualisierungBase, ISetProgress
    {
        public CAssistentSchritt_DatenaktualisierungBase m_Parent;
        /// <summary>The step waits until every step listed here has ended, successful or not.</summary>
        public List<CDatenaktualisierungBase> m_ErstFortsetzenWennDieseBeendet = new List<CDatenaktualisierungBase>();
        public bool m_bIgnoreMeteredOderAusgeschaltet;
        public bool m_bResetAll;
        public CDatenaktualisierungStatus m_CurStatus;
        public CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        internal int m_Prozent;
        internal string m_ProgressText = "";

        string m_UrlBezeichnung, m_Url, m_UrlZertifikatFingerabdruck;

        protected CDatenaktualisierungBase(CAssistentSchritt_DatenaktualisierungBase _Parent)
        {
            m_Parent = _Parent;
            m_CurStatus = new CDatenaktualisierungStatus(this, T_DatenaktualisierungStatus.WarteAufStart);
            if (_Parent != null)
            {
                m_bResetAll = _Parent.m_bResetAll;
                m_bIgnoreMeteredOderAusgeschaltet = _Parent.m_bIgnoreMeteredOderAusgeschaltet;
            }
        }

        public T_DatenaktualisierungStatus m_Status => m_CurStatus.m_Status;

        public abstract string GetBezeichnung();

        protected internal abstract CSuccessResult DoAktualisierung();

        protected internal virtual CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkProperty.Always;
        }

        /// <summary>The data-state entry a finished run is recorded in; null records nothing.</summary>
        protected internal virtual CDatenstandInfo GetDatenstandInfo()
        {
            return null;
        }

        protected internal virtual bool HabeZugangsrecht()
        {
            return true;
        }

        /// <summary>
        /// True when HabeZugangsrecht() is false because the main access makes the step needless:
        /// it then ends as not run (Nicht_ausgefuehrt_HauptZugangAktiv), not as lacking the right.
        /// </summary>
        protected internal virtual bool HabeHauptZugang()
        {
            return false;
        }

        protected internal virtual bool NeedForStart_Zugangsrecht()
        {
            return true;
        }

        protected internal virtual bool NeedForStart_Verbindungstest()
        {
            return true;
        }

        /// <summary>
        /// The framework's start rules, in this order: the network setting (a forbidden step ends
        /// at once), the steps of m_ErstFortsetzenWennDieseBeendet, a successful connection test,
        /// the access-right step and the access right itself. A rule that can never be met ends
        /// the step; false alone means "not yet".
        /// </summary>
        protected internal virtual bool CanStartTaskNow()
        {
            if (m_Parent == null)
                return true;
            switch (GetDatenaktualisierungNetworkTyp())
            {
                case T_DatenaktualisierungNetworkTyp.Never:
                    OnNewStatus(T_DatenaktualisierungStatus.BeendetDaAusgeschaltet, "ausgeschaltet");
                    return false;
                case T_DatenaktualisierungNetworkTyp.NotMetered:
                    if (CDatenaktualisierungNetworkProperty.IstVerbindungMetered())
                    {
                        OnNewStatus(T_DatenaktualisierungStatus.BeendetDaMetered, "nicht bei getakteter Verbindung");
                        return false;
                    }
                    break;
                case T_DatenaktualisierungNetworkTyp.NotBackground:
                    if (!m_Parent.IsForeground())
                    {
                        OnNewStatus(T_DatenaktualisierungStatus.BeendetDaAusgeschaltet, "nicht im Hintergrund");
                        return false;
                    }
                    break;
            }
            foreach (CDatenaktualisierungBase Vorher in m_ErstFortsetzenWennDieseBeendet)
            {
                if (Vorher.IstRunningOderWartestellung())
                    return false;
            }
            if (NeedForStart_Verbindungstest() && m_Parent.HabeVerbindungstest() && !m_Parent.HabeErfolgreichenVerbindungstest())
            {
                if (m_Parent.HabeLaufendenVerbindungstest())
                    return false;
                OnNewStatus(T_DatenaktualisierungStatus.Fehler, "keine Verbindung zum Server");
                return false;
            }
            CDatenaktualisierungBase Zugangsrecht = m_Parent.m_Datenaktualisierung_Zugangsrecht;
            if (NeedForStart_Zugangsrecht() && Zugangsrecht != null && Zugangsrecht != this)
            {
                if (Zugangsrecht.IstRunningOderWartestellung())
                    return false;
                if (!Zugangsrecht.IstErfolgreich())
                {
                    OnNewStatus(T_DatenaktualisierungStatus.Fehler, "Zugangsrecht nicht geladen");
                    return false;
                }
            }
            if (!HabeZugangsrecht())
            {
                if (HabeHauptZugang())
                    OnNewStatus(T_DatenaktualisierungStatus.Nicht_ausgefuehrt_HauptZugangAktiv, "nicht ausgeführt da Hauptzugang aktiv");
                else
                    OnNewStatus(T_DatenaktualisierungStatus.ZugangsRechtFehlt, "kein Zugangsrecht");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the step on the calling (worker) thread and gives its end status; the result is
        /// recorded in the step's data-state entry.
        /// </summary>
        public virtual void DoBkAction(out T_DatenaktualisierungStatus Status, out string Meldung)
        {
            CSuccessResult Result;
            try
            {
                Result = DoAktualisierung();
            }
            catch (Exception e)
            {
                Result = CSuccessResult.Fehler(e.GetBaseException().Message);
            }
            if (CSuccessResult.Success(Result))
            {
                Status = T_DatenaktualisierungStatus.Abgeschlossen;
                Meldung = Result?.SuccessMeldung ?? "";
            }
            else
            {
                Status = cancelTokenSource.IsCancellationRequested ? T_DatenaktualisierungStatus.Cancelled : T_DatenaktualisierungStatus.Fehler;
                Meldung = CSuccessResult.GetFehlermeldung(Result);
            }
            CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), Result, this);
        }

        public void OnNewStatus(T_DatenaktualisierungStatus Status, string Text)
        {
            m_CurStatus = new CDatenaktualisierungStatus(this, Status, Text);
            OnStatusChanged();
        }

        /// <summary>Tells the update step, which shows the status and starts the steps now allowed.</summary>
        protected internal virtual void OnStatusChanged()
        {
            m_Parent?.OnAktualisierungNewStatus(this);
        }

        public virtual void SetProgress(int Prozent, string HinweisText)
        {
            m_Prozent = Prozent;
            m_ProgressText = HinweisText ?? "";
            m_Parent?.OnAktualisierungProgress(this);
        }

        /// <summary>The status as text for the update page.</summary>
        public virtual string GetStatus()
        {
            string Text = m_CurStatus.m_Text;
            switch (m_Status)
            {
                case T_DatenaktualisierungStatus.WarteAufStart: return "wartet";
                case T_DatenaktualisierungStatus.InArbeit: return string.IsNullOrEmpty(m_ProgressText) ? "läuft" : m_ProgressText;
                case T_DatenaktualisierungStatus.Abgeschlossen: return string.IsNullOrEmpty(Text) ? "erfolgreich" : Text;
                case T_DatenaktualisierungStatus.Cancelled: return "abgebrochen";
                case T_DatenaktualisierungStatus.ZugangsRechtFehlt: return "kein Zugangsrecht";
                case T_DatenaktualisierungStatus.BeendetDaMetered: return "nicht ausgeführt (getaktete Verbindung)";
                case T_DatenaktualisierungStatus.BeendetDaAusgeschaltet: return "nicht ausgeführt (" + (string.IsNullOrEmpty(Text) ? "ausgeschaltet" : Text) + ")";
                case T_DatenaktualisierungStatus.Fehler: return "Fehler: " + Text;
                default: return Text;
            }
        }

        public bool IstRunningOderWartestellung()
        {
            return m_Status == T_DatenaktualisierungStatus.WarteAufStart || m_Status == T_DatenaktualisierungStatus.InArbeit;
        }

        public bool IstErfolgreich()
        {
            return m_Status == T_DatenaktualisierungStatus.Abgeschlossen;
        }

        public bool IstAbgebrochen()
        {
            return m_Status == T_DatenaktualisierungStatus.Cancelled;
        }

        public bool IstFehlgeschlagen()
        {
            return m_Status == T_DatenaktualisierungStatus.Fehler || m_Status == T_DatenaktualisierungStatus.ZugangsRechtFehlt || m_Status == T_DatenaktualisierungStatus.Cancelled;
        }

        /// <summary>Ended without doing its work for another reason than the network setting.</summary>
        public bool IstStatusFuerBeendetOhneErfolg()
        {
            return IstFehlgeschlagen();
        }

        /// <summary>The configured network type; Always when the step ignores the setting.</summary>
        public T_DatenaktualisierungNetworkTyp GetDatenaktualisierungNetworkTyp()
        {
            if (m_bIgnoreMeteredOderAusgeschaltet)
                return T_DatenaktualisierungNetworkTyp.Always;
            return GetNetwork()?.m_Value ?? T_DatenaktualisierungNetworkTyp.Always;
        }

        /// <summary>
        /// The server address: set explicitly, else the one of the first successful connection
        /// test, else URL 1 of the access data.
        /// </summary>
        public string GetUrl()
        {
            if (m_Url != null)
                return m_Url;
            return m_Parent?.GetErfolgreichenVerbindungstest()?.GetUrl() ?? CZugangsdaten.Current.m_Url1;
        }

        public string GetUrlZertifikatFingerabdruck()
        {
            if (m_Url != null)
                return m_UrlZertifikatFingerabdruck;
            return m_Parent?.GetErfolgreichenVerbindungstest()?.GetUrlZertifikatFingerabdruck() ?? CZugangsdaten.Current.m_Url1ZertifikatFingerprint;
        }

        public void SetUrlData(CDatenaktualisierungBase Other)
        {
            SetUrlData(Other.m_UrlBezeichnung, Other.GetUrl(), Other.GetUrlZertifikatFingerabdruck());
        }

        public void SetUrlData(string Bezeichnung, string Url, string ZertifikatFingerabdruck)
        {
            m_UrlBezeichnung = Bezeichnung;
            m_Url = Url ?? "";
            m_UrlZertifikatFingerabdruck = ZertifikatFingerabdruck;
        }

        protected string GetUrlBezeichnung()
        {
            return m_UrlBezeichnung;
        }
    }

    /// <summary>
    /// A step that sends one server command: the task from CreateDownloadTask is sent to the
    /// step's server, its answer read, and OnDataLoaded evaluates it.
    /// </summary>
    public abstract class CDatenaktualisierung<TTask> : CDatenaktualisierungBase where TTask : CDownloadTaskWebServer
    {
        protected CDatenaktualisierung(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        protected virtual TTask CreateDownloadTask()
        {
            TTask DownloadTask = Activator.CreateInstance<TTask>();
            DownloadTask.bResetAll = m_bResetAll;
            return DownloadTask;
        }

        protected abstract CSuccessResult OnDataLoaded(TTask DownloadTask);

        protected internal override CSuccessResult DoAktualisierung()
        {
            using (TTask DownloadTask = CreateDownloadTask())
            {
                Task<bool> Download = DownloadTask.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
                Download.Wait();
                if (!Download.Result)
                    return CSuccessResult.Fehler(DownloadTask.m_Fehlermeldung);
                Task<CSuccessResult> Load = DownloadTask.LoadFromTempFileAsync();
                Load.Wait();
                if (!CSuccessResult.Success(Load.Result))
                    return Load.Result;
                return OnDataLoaded(DownloadTask);
            }
        }
    }

    /// <summary>The connection test command: the envelope answer shows that the server is reached.</summary>
    public class CDownloadTaskWebServer_Verbindungstest : CDownloadTaskWebServer_XmlDoc
    {
        CWebServerDataXml m_Data;

        protected override string GetCommand()
        {
            return "XamVerbindungstest";
        }

        protected override CWebServerDataXml GetData()
        {
            return m_Data = m_Data ?? new CWebServerDataXml(this);
        }
    }

    /// <summary>
    /// Tests one server address (URL 1 or URL 2). The steps that need a connection wait for the
    /// tests and use the address of the first one that succeeds.
    /// </summary>
    public class CDatenaktualisierung_VerbindungstestBase : CDatenaktualisierung<CDownloadTaskWebServer_Verbindungstest>
    {
        public CDatenaktualisierung_VerbindungstestBase(CAssistentSchritt_DatenaktualisierungBase _Parent, string Bezeichnung, string Url, string ZertifikatFingerabdruck) : base(_Parent)
        {
            SetUrlData(Bezeichnung, Url, ZertifikatFingerabdruck);
        }

        public override string GetBezeichnung()
        {
            return "Verbindungstest " + GetUrlBezeichnung();
        }

        /// <summary>The tested address, for the data state.</summary>
        public string GetSuccessUrl()
        {
            return GetUrl();
        }

        protected internal override bool NeedForStart_Verbindungstest()
        {
            return false;
        }

        protected internal override bool NeedForStart_Zugangsrecht()
        {
            return false;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Verbindungstest DownloadTask)
        {
            return CSuccessResult.OK("verbunden mit " + GetUrl());
        }

        protected internal override void OnStatusChanged()
        {
            m_Parent?.OnVerbindungstestNewStatus(this);
            base.OnStatusChanged();
        }
    }

    /// <summary>
    /// Fetches the access rights of the login and keeps them in GetZugangsrecht(); the steps that
    /// need rights wait for it.
    /// </summary>
    public class CDatenaktualisierung_Zugangsrecht : CDatenaktualisierung<CDownloadTaskWebServer_Zugangsrecht>
    {
        public CDatenaktualisierung_Zugangsrecht(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "Zugangsrechte";
        }

        protected virtual CZugangsrechtCommonBase GetZugangsrecht()
        {
            return CZugangsrecht.Current;
        }

        protected internal override bool NeedForStart_Zugangsrecht()
        {
            return false;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Zugangsrecht DownloadTask)
        {
            CZugangsrechtCommonBase Geladen = DownloadTask.m_Data?.m_XmlZugangsrecht.m_Zugangsrecht;
            if (Geladen == null)
                return CSuccessResult.Fehler("keine Zugangsrechte vom Server");
            CZugangsrechtCommonBase Zugangsrecht = GetZugangsrecht();
            Zugangsrecht.InitFrom(Geladen);
            Zugangsrecht.m_HabeDatenVonWebServer = true;
            Zugangsrecht.SaveNow();
            return CSuccessResult.OK();
        }
    }
}
