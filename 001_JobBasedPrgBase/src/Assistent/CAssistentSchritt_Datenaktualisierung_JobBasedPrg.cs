/*
 * Builds the wizard steps that run job-based data updates, for either a web server or a mobile
 * converter, and leaves the list of updates and the access right to an ISynchronisationHelper. The
 * shared base step records the general connection text once per step instance. The first
 * successful connection test stores its URL; a failed test stores "keine Verbindung" only if no
 * other test is still running. The step's access-right update is a small adapter that asks the
 * owning step for the access right. The mobile-converter variant skips the access-right update,
 * marks the built updates to ignore metered or switched-off networks, and appends a final update
 * that may start only once every other update is neither running nor waiting.
 */
using System;
using System.Threading;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugriffsrechte;


namespace JobBasedPrgBase.Assistent
{
    /// <summary>
    /// Binds the generic access-right update to its owning step, so the access right it uses comes
    /// from the step and not from the base class.
    /// </summary>
    public class CDatenaktualisierung_Zugangsrecht_JobBasedPrg
        : CDatenaktualisierung_Zugangsrecht
    {
        private CAssistentSchritt_Datenaktualisierung_JobBasedPrg m_Parent;

        public CDatenaktualisierung_Zugangsrecht_JobBasedPrg(CAssistentSchritt_Datenaktualisierung_JobBasedPrg _Parent)
              : base(_Parent)
        {
            m_Parent = _Parent;
        }

        /// <summary>
        /// Called by the base update when it needs the access right. The step answers it; the
        /// WebServer and MobilKonverter variants pass the request on to the ISynchronisationHelper.
        /// </summary>
        protected override CZugangsrechtCommonBase GetZugangsrecht()
        {
            return m_Parent.GetZugangsrecht();
        }
    }

    public abstract class CAssistentSchritt_Datenaktualisierung_JobBasedPrg
        : CAssistentSchritt_Datenaktualisierung
    {
        /// <summary>
        /// Stays 0 until the first SetNowAllgemeineVerbindung call, then becomes 1. It is an int so
        /// that Interlocked.Exchange can test and set it in one atomic step, which means concurrent
        /// status callbacks cannot both get past the guard.
        /// </summary>
        private int DidSetInfo = 0;

        abstract protected CInfoUeberDatenstandBase GetInfoUeberDatenstand();
        public abstract Base.CZugangsrechtJobBasedPrg GetZugangsrecht();


        public CAssistentSchritt_Datenaktualisierung_JobBasedPrg(CAssistentMainPage_Aktualisierung Parent, string _Kurzbezeichnung)
            : base(Parent, _Kurzbezeichnung)
        {
        }



        /// <summary>
        /// Makes the step's access-right update the adapter above, bound to this step.
        /// </summary>
        protected override CDatenaktualisierung_Zugangsrecht CreateDatenaktualisierung_Zugangsrecht()
        {
            return new CDatenaktualisierung_Zugangsrecht_JobBasedPrg(this);
        }

        /// <summary>
        /// Only the first call writes strText. Any later call is ignored, whether it carries a URL
        /// or the failure text.
        /// </summary>
        private void SetNowAllgemeineVerbindung(string strText)
        {
            // Nur einmal am Anfang der Aktualisierung setzen
            if (Interlocked.Exchange(ref DidSetInfo, 1) == 0)
            {
                CInfoUeberDatenstandBase.SetNowAllgemeineVerbindung(GetInfoUeberDatenstand(), strText);
            }
        }


        /// <summary>
        /// A success always tries to record the URL. A failure records "keine Verbindung" only when
        /// no other connection test is still running, so one failed test among several does not
        /// claim that there is no connection. The first recorded value wins. For example, if test A
        /// fails while test B is still running, nothing is set, and B's URL is stored when B
        /// succeeds.
        /// </summary>
        protected override void OnVerbindungstestNewStatus(CDatenaktualisierung_VerbindungstestBase Verbindungstest)
        {
            if (Verbindungstest.m_Status == T_DatenaktualisierungStatus.Running_Successfull)
            {
                SetNowAllgemeineVerbindung(Verbindungstest.GetSuccessUrl());
            }
            else
            {
                if (!HabeLaufendenVerbindungstest())
                    SetNowAllgemeineVerbindung("keine Verbindung");
            }

            base.OnVerbindungstestNewStatus(Verbindungstest);
        }

    }

    /// <summary>
    /// Web-server step: it passes true as bFuerWebServer when the helper appends its updates, and
    /// takes the access right from the helper.
    /// </summary>
    public abstract class CAssistentSchritt_Datenaktualisierung_JobBasedPrg_WebServer
        : CAssistentSchritt_Datenaktualisierung_JobBasedPrg
    {
        private ISynchronisationHelper m_MainPage;

        public CAssistentSchritt_Datenaktualisierung_JobBasedPrg_WebServer(ISynchronisationHelper _MainPage, CAssistentMainPage_Aktualisierung Parent)
            : base(Parent, "Aktualisierung MF WebServer")
        {
            m_MainPage = _MainPage;
        }

        protected override void AppendAktualisierungen(System.Collections.Generic.List<CDatenaktualisierungBase> Array)
        {
            m_MainPage.AppendAlleJobBasedAktualisierungen(this, Array, true);
        }

        public override Base.CZugangsrechtJobBasedPrg GetZugangsrecht()
        {
            return m_MainPage.GetZugangsrecht();
        }

    }

    public abstract class CAssistentSchritt_Datenaktualisierung_JobBasedPrg_MobilKonverter
        : CAssistentSchritt_Datenaktualisierung_JobBasedPrg
    {
        private ISynchronisationHelper m_MainPage;
        /// <summary>
        /// Created in BuildAktualisierungen. CanStartTaskNow compares updates against this
        /// reference to hold back the final update.
        /// </summary>
        private FenveLio.Datenaktualisierung.CDatenaktualisierung_MobilKonverterZugangDone m_Datenaktualisierung_MobilKonverterZugangDone;

        public CAssistentSchritt_Datenaktualisierung_JobBasedPrg_MobilKonverter(ISynchronisationHelper _MainPage, CAssistentMainPage_Aktualisierung Parent)
            : base(Parent, "Aktualisierung MF MobilKonverter")
        {
            m_MainPage = _MainPage;
        }

        protected override void AppendAktualisierungen(System.Collections.Generic.List<CDatenaktualisierungBase> Array)
        {
            m_MainPage.AppendAlleJobBasedAktualisierungen(this, Array, false);
        }

        public override bool MitZugangsrecht()
        {
            // Kommunikation im Rahmen des Verbindungstests ohne Zugangsdaten, weil der Nutzer bereits angemeldet ist.
            // Der Verbindungstest ist nur zur Ermittlung der URL wegen Wechsel zwischen unterschiedlichen WLAN-Netz
            return false;
        }

        protected override void BuildAktualisierungen(System.Collections.Generic.List<CDatenaktualisierungBase> Array)
        {
            base.BuildAktualisierungen(Array);

            // Only updates already in the list at this point get the flag. That includes
            // everything the base build produced, but not the final update added below.
            foreach (CDatenaktualisierungBase CurData in Array)
            {
                CurData.m_bIgnoreMeteredOderAusgeschaltet = true; // will be used by the Mobile-Converter which is connected over Bluetooth
            }

            // Datenaktualisierung am Ende triggert das update des ZugangsDone Flag von allen Projekten
            m_Datenaktualisierung_MobilKonverterZugangDone = new FenveLio.Datenaktualisierung.CDatenaktualisierung_MobilKonverterZugangDone(this, m_MainPage.GetZugangsrecht());
            // Added last, so it follows every other built update in the list.
            Array.Add(m_Datenaktualisierung_MobilKonverterZugangDone);
        }

        protected override void AddZugangsrecht(System.Collections.Generic.List<CDatenaktualisierungBase> Array)
        {
            // Das ZugangsRecht für den Assistenten schritt sendet normalerweise die Zugangsdaten und wird deshalb hier übersprungen
        }

        public override Base.CZugangsrechtJobBasedPrg GetZugangsrecht()
        {
            return m_MainPage.GetZugangsrecht();
        }

        /// <summary>
        /// For the final update only: if any other update in m_Aktualisierungen is still running or
        /// waiting, the answer is false. For example, with three updates where one is still
        /// waiting, the final update does not start yet. All other cases go to the base rule.
        /// </summary>
        public override bool CanStartTaskNow(CDatenaktualisierungBase Aktualisierung)
        {
            if (Aktualisierung == m_Datenaktualisierung_MobilKonverterZugangDone)
            {
                // Nicht starten, wenn eine andere Aktualisierung noch im Gange ist (weil die alle im Hintergrund synchorinsieren)
                foreach (CDatenaktualisierungBase CurData in m_Aktualisierungen)
                {
                    if (CurData != m_Datenaktualisierung_MobilKonverterZugangDone)
                    {
                        if (CurData.IstRunningOderWartestellung())
                        {
                            return false;
                        }
                    }
                }
            }

            return base.CanStartTaskNow(Aktualisierung);
        }
    }
}
