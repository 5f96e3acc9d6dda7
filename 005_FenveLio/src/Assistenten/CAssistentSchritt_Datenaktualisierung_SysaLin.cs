using System.Threading;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace FenveLio.Assistenten
{
    //=========================================================
    /// <summary>
    /// Update step of the SysaLin apps (foreground, direct and background updates): the usual
    /// step list, and the app's data state (GetInfoUeberDatenstand) records which server this run
    /// reached, or "keine Verbindung".
    /// </summary>
    public abstract class CAssistentSchritt_Datenaktualisierung_SysaLin : CAssistentSchritt_Datenaktualisierung
    //---------------------------------------------------------
    {
        /// <summary>Set once the connection of this run is recorded.</summary>
        private int m_bVerbindungGesetzt;

        //-------------------------------------------------
        protected CAssistentSchritt_Datenaktualisierung_SysaLin(CAssistentMainPage _Parent, string _Kurzbezeichnung)
            : base(_Parent, _Kurzbezeichnung)
        //-------------------------------------------------
        {
        }

        protected abstract CInfoUeberDatenstandBase GetInfoUeberDatenstand();

        //-------------------------------------------------
        protected override void OnVerbindungstestNewStatus(CDatenaktualisierung_VerbindungstestBase Verbindungstest)
        //-------------------------------------------------
        {
            // The first success is recorded; a failure only once no other test can still succeed.
            if (Verbindungstest.IstErfolgreich())
                SetNowAllgemeineVerbindung(Verbindungstest.GetSuccessUrl());
            else if (!HabeLaufendenVerbindungstest() && !HabeErfolgreichenVerbindungstest())
                SetNowAllgemeineVerbindung("keine Verbindung");
            base.OnVerbindungstestNewStatus(Verbindungstest);
        }

        //-------------------------------------------------
        private void SetNowAllgemeineVerbindung(string Text)
        //-------------------------------------------------
        {
            if (Interlocked.Exchange(ref m_bVerbindungGesetzt, 1) == 0)
                CInfoUeberDatenstandBase.SetNowAllgemeineVerbindung(GetInfoUeberDatenstand(), Text);
        }
    }
}
