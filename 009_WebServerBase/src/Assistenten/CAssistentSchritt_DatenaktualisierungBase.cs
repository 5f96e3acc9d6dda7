using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;
using Xamarin.Forms;

namespace WebServerBase.Assistenten
{
    /// <summary>How many steps of an update run now and how many still wait.</summary>
    public class CountTasksInfo
    {
        public int CountRunning;
        public int CountWartend;
    }

    /// <summary>
    /// The step of an update wizard that owns the list of data update steps (m_Aktualisierungen).
    /// StarteTasks builds the list and starts every step on a worker thread as soon as its rules
    /// allow (CanStartTaskNow), so independent steps run side by side; every status change
    /// re-checks the waiting steps. The view shows one row per step with status and progress.
    /// In the background (IsForeground false) the update closes itself once
    /// CanCloseDatenaktualisierung; in the foreground with the page.
    /// </summary>
    public abstract class CAssistentSchritt_DatenaktualisierungBase : CAssistentSchritt
    {
        public List<CDatenaktualisierungBase> m_Aktualisierungen = new List<CDatenaktualisierungBase>();
        /// <summary>Steps that must end before the update may be aborted (closed early).</summary>
        public List<CDatenaktualisierungBase> m_WaitForDatenaktualisierungen = new List<CDatenaktualisierungBase>();
        public event EventHandler<CountTasksInfo> m_OnCountRunningTasksChanged;

        internal bool m_bResetAll;
        internal bool m_bIgnoreMeteredOderAusgeschaltet;

        bool m_bGebaut, m_bInPruefeStart, m_bNochmalPruefen;
        int m_bClosed;
        CDatenaktualisierung_VerbindungstestBase m_ErfolgreicherVerbindungstest;
        StackLayout m_Liste;
        readonly Dictionary<CDatenaktualisierungBase, (View Zeile, Label Status, ProgressBar Fortschritt)> m_Zeilen = new Dictionary<CDatenaktualisierungBase, (View, Label, ProgressBar)>();

        protected CAssistentSchritt_DatenaktualisierungBase(CAssistentMainPage _Parent, string _Kurzbezeichnung) : base(_Parent, _Kurzbezeichnung)
        {
        }

        protected abstract void BuildAktualisierungen(List<CDatenaktualisierungBase> Array);

        public int CountAktualisierungen
        {
            get { lock (m_Aktualisierungen) return m_Aktualisierungen.Count; }
        }

        /// <summary>False for the background update: NotBackground steps are skipped there.</summary>
        public virtual bool IsForeground()
        {
            return true;
        }

        /// <summary>The step may start now: by default its own rules decide.</summary>
        public virtual bool CanStartTaskNow(CDatenaktualisierungBase Aktualisierung)
        {
            return Aktualisierung.CanStartTaskNow();
        }

        /// <summary>Rows of cancelled steps and of steps the settings did not let run are hidden; a step skipped for the main access stays and says so.</summary>
        public virtual bool CanHide(CDatenaktualisierungBase Aktualisierung)
        {
            switch (Aktualisierung.m_Status)
            {
                case T_DatenaktualisierungStatus.Cancelled:
                case T_DatenaktualisierungStatus.BeendetDaMetered:
                case T_DatenaktualisierungStatus.BeendetDaAusgeschaltet:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The update is done once every step that is shown (not CanHide) has ended.</summary>
        protected internal virtual bool CanCloseDatenaktualisierung()
        {
            return !GetAktualisierungen().Any(a => !CanHide(a) && a.IstRunningOderWartestellung());
        }

        /// <summary>The steps of m_WaitForDatenaktualisierungen still running; the update may not be aborted before.</summary>
        internal List<CDatenaktualisierungBase> GetLaufendeWaitForDatenaktualisierungen()
        {
            lock (m_Aktualisierungen)
                return m_WaitForDatenaktualisierungen.Where(a => a.IstRunningOderWartestellung()).ToList();
        }

        /// <summary>The update closes: waiting steps are cancelled, running ones asked to stop.</summary>
        protected internal virtual void OnCloseDatenaktualisierung()
        {
            foreach (CDatenaktualisierungBase Aktualisierung in GetAktualisierungen())
            {
                if (Aktualisierung.m_Status == T_DatenaktualisierungStatus.WarteAufStart)
                    Aktualisierung.OnNewStatus(T_DatenaktualisierungStatus.Cancelled, "");
                else if (Aktualisierung.m_Status == T_DatenaktualisierungStatus.InArbeit)
                    Aktualisierung.cancelTokenSource.Cancel();
            }
        }

        /// <summary>Keeps the first successful connection test: its address serves the other steps.</summary>
        protected internal virtual void OnVerbindungstestNewStatus(CDatenaktualisierung_VerbindungstestBase Verbindungstest)
        {
            if (Verbindungstest.IstErfolgreich() && GetAktualisierungen().Contains(Verbindungstest))
                Interlocked.CompareExchange(ref m_ErfolgreicherVerbindungstest, Verbindungstest, null);
        }

        CDatenaktualisierungBase[] GetAktualisierungen()
        {
            lock (m_Aktualisierungen)
                return m_Aktualisierungen.ToArray();
        }

        internal bool HabeVerbindungstest()
        {
            return GetAktualisierungen().Any(a => a is CDatenaktualisierung_VerbindungstestBase);
        }

        public bool HabeLaufendenVerbindungstest()
        {
            return GetAktualisierungen().Any(a => a is CDatenaktualisierung_VerbindungstestBase && a.IstRunningOderWartestellung());
        }

        public bool HabeErfolgreichenVerbindungstest()
        {
            return GetErfolgreichenVerbindungstest() != null;
        }

        /// <summary>The kept test, else one that has succeeded but is not kept yet (its status shows before its callback).</summary>
        internal CDatenaktualisierung_VerbindungstestBase GetErfolgreichenVerbindungstest()
        {
            return m_ErfolgreicherVerbindungstest ?? GetAktualisierungen().OfType<CDatenaktualisierung_VerbindungstestBase>().FirstOrDefault(a => a.IstErfolgreich());
        }

        internal CDatenaktualisierung_Zugangsrecht m_Datenaktualisierung_Zugangsrecht
        {
            get { return GetAktualisierungen().OfType<CDatenaktualisierung_Zugangsrecht>().FirstOrDefault(); }
        }

        /// <summary>One connection test for URL 1 and, if given, one for URL 2 of the access data.</summary>
        protected virtual void AddVerbindungstest(List<CDatenaktualisierungBase> Array)
        {
            CZugangsdaten Daten = CZugangsdaten.Current;
            Array.Add(new CDatenaktualisierung_VerbindungstestBase(this, "URL 1", Daten.m_Url1, Daten.m_Url1ZertifikatFingerprint));
            if (!string.IsNullOrWhiteSpace(Daten.m_Url2))
                Array.Add(new CDatenaktualisierung_VerbindungstestBase(this, "URL 2", Daten.m_Url2, Daten.m_Url2ZertifikatFingerprint));
        }

        /// <summary>Drops the list (and its rows) and builds and starts it again.</summary>
        protected void NeuStarten()
        {
            OnCloseDatenaktualisierung();
            lock (m_Aktualisierungen)
            {
                m_Aktualisierungen.Clear();
                m_bGebaut = false;
                m_ErfolgreicherVerbindungstest = null;
            }
            if (m_Liste != null)
            {
                m_Zeilen.Clear();
                m_Liste.Children.Clear();
            }
            StarteTasks();
        }

        /// <summary>
        /// Builds the list on the first call and starts what may start. Steps added to
        /// m_Aktualisierungen later (lock it) are picked up by calling this again.
        /// </summary>
        public void StarteTasks()
        {
            lock (m_Aktualisierungen)
            {
                if (!m_bGebaut)
                {
                    m_bGebaut = true;
                    var Array = new List<CDatenaktualisierungBase>();
                    BuildAktualisierungen(Array);
                    m_Aktualisierungen.AddRange(Array);
                }
            }
            if (m_Liste != null)
                Device.BeginInvokeOnMainThread(ErgaenzeZeilen);
            PruefeStart();
        }

        void PruefeStart()
        {
            var Starten = new List<CDatenaktualisierungBase>();
            lock (m_Aktualisierungen)
            {
                // A step that ends inside CanStartTaskNow reports back on this thread: the scan
                // is then repeated instead of nested.
                if (m_bInPruefeStart)
                {
                    m_bNochmalPruefen = true;
                    return;
                }
                m_bInPruefeStart = true;
                try
                {
                    do
                    {
                        m_bNochmalPruefen = false;
                        foreach (CDatenaktualisierungBase Aktualisierung in m_Aktualisierungen.ToArray())
                        {
                            if (Aktualisierung.m_Status == T_DatenaktualisierungStatus.WarteAufStart && CanStartTaskNow(Aktualisierung)
                                && Aktualisierung.m_Status == T_DatenaktualisierungStatus.WarteAufStart)
                            {
                                Aktualisierung.m_CurStatus = new CDatenaktualisierungStatus(Aktualisierung, T_DatenaktualisierungStatus.InArbeit);
                                Starten.Add(Aktualisierung);
                            }
                        }
                    } while (m_bNochmalPruefen);
                }
                finally
                {
                    m_bInPruefeStart = false;
                }
            }
            foreach (CDatenaktualisierungBase Aktualisierung in Starten)
            {
                ZeigeStatus(Aktualisierung);
                // Steps block on their transfers, so each gets its own thread instead of a pool thread.
                Task.Factory.StartNew(() =>
                {
                    Aktualisierung.DoBkAction(out T_DatenaktualisierungStatus Status, out string Meldung);
                    Aktualisierung.OnNewStatus(Status, Meldung);
                }, TaskCreationOptions.LongRunning);
            }
            if (Starten.Count > 0)
                MeldeAnzahl();
        }

        void MeldeAnzahl()
        {
            var Info = new CountTasksInfo();
            foreach (CDatenaktualisierungBase Aktualisierung in GetAktualisierungen())
            {
                if (Aktualisierung.m_Status == T_DatenaktualisierungStatus.InArbeit)
                    Info.CountRunning++;
                else if (Aktualisierung.m_Status == T_DatenaktualisierungStatus.WarteAufStart)
                    Info.CountWartend++;
            }
            m_OnCountRunningTasksChanged?.Invoke(this, Info);
        }

        internal void OnAktualisierungNewStatus(CDatenaktualisierungBase Aktualisierung)
        {
            ZeigeStatus(Aktualisierung);
            PruefeStart();
            MeldeAnzahl();
            if (!IsForeground() && CanCloseDatenaktualisierung() && Interlocked.Exchange(ref m_bClosed, 1) == 0)
                OnCloseDatenaktualisierung();
        }

        internal void OnAktualisierungProgress(CDatenaktualisierungBase Aktualisierung)
        {
            ZeigeStatus(Aktualisierung);
        }

        /// <summary>"Fertig" is possible once the update is done.</summary>
        public override Task<CSuccessResult> CanLeave()
        {
            if (!CanCloseDatenaktualisierung())
                return Task.FromResult(CSuccessResult.Fehler("Die Aktualisierung läuft noch."));
            return base.CanLeave();
        }

        protected override View CreateContent()
        {
            m_Liste = new StackLayout { Orientation = StackOrientation.Vertical };
            ErgaenzeZeilen();
            return new ScrollView { Content = m_Liste, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        protected override void OnFirstEnter()
        {
            StarteTasks();
        }

        /// <summary>Adds a row for every step that has none yet (UI thread).</summary>
        void ErgaenzeZeilen()
        {
            foreach (CDatenaktualisierungBase Aktualisierung in GetAktualisierungen())
            {
                if (m_Zeilen.ContainsKey(Aktualisierung))
                    continue;
                Label Status = CCommon.CreateTextLabel("");
                var Fortschritt = new ProgressBar { IsVisible = false };
                var Zeile = new StackLayout { Children = { CCommon.CreateLabel(Aktualisierung.GetBezeichnung()), Status, Fortschritt } };
                m_Zeilen[Aktualisierung] = (Zeile, Status, Fortschritt);
                m_Liste.Children.Add(Zeile);
                AktualisiereZeile(Aktualisierung);
            }
        }

        void AktualisiereZeile(CDatenaktualisierungBase Aktualisierung)
        {
            if (!m_Zeilen.TryGetValue(Aktualisierung, out var z))
                return;
            z.Zeile.IsVisible = !CanHide(Aktualisierung);
            z.Status.Text = Aktualisierung.GetStatus();
            z.Status.TextColor = Aktualisierung.IstFehlgeschlagen() ? CColors.m_GetRedColor : Aktualisierung.IstErfolgreich() ? CColors.m_GetGreenColor : CColors.m_ColorForeground;
            z.Fortschritt.IsVisible = Aktualisierung.m_Status == T_DatenaktualisierungStatus.InArbeit;
            z.Fortschritt.Progress = Math.Max(0, Math.Min(100, Aktualisierung.m_Prozent)) / 100.0;
        }

        void ZeigeStatus(CDatenaktualisierungBase Aktualisierung)
        {
            if (m_Liste != null)
                Device.BeginInvokeOnMainThread(() => AktualisiereZeile(Aktualisierung));
        }
    }

    /// <summary>
    /// The usual update step: the connection tests (URL 1 and, if given, URL 2), the access-right
    /// step when MitZugangsrecht(), then the app's own steps from AppendAktualisierungen.
    /// </summary>
    public abstract class CAssistentSchritt_Datenaktualisierung : CAssistentSchritt_DatenaktualisierungBase
    {
        protected CAssistentSchritt_Datenaktualisierung(CAssistentMainPage _Parent, string _Kurzbezeichnung) : base(_Parent, _Kurzbezeichnung)
        {
        }

        protected abstract void AppendAktualisierungen(List<CDatenaktualisierungBase> Array);

        /// <summary>Access rights come from a web server only.</summary>
        public virtual bool MitZugangsrecht()
        {
            return CZugangsdaten.IstVerbindungsTypWebServer;
        }

        protected override void BuildAktualisierungen(List<CDatenaktualisierungBase> Array)
        {
            AddVerbindungstest(Array);
            if (MitZugangsrecht())
                AddZugangsrecht(Array);
            AppendAktualisierungen(Array);
        }

        protected virtual void AddZugangsrecht(List<CDatenaktualisierungBase> Array)
        {
            Array.Add(CreateDatenaktualisierung_Zugangsrecht());
        }

        protected virtual CDatenaktualisierung_Zugangsrecht CreateDatenaktualisierung_Zugangsrecht()
        {
            return new CDatenaktualisierung_Zugangsrecht(this);
        }
    }
}
