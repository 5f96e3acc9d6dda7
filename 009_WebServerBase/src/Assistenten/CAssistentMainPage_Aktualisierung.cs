using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;

namespace WebServerBase.Assistenten
{
    /// <summary>
    /// The data update page: one update step that starts its steps when the page is shown. The
    /// update closes (OnCloseDatenaktualisierung) with the page; CloseNowCompletedHandler fires
    /// after that.
    /// </summary>
    public class CAssistentMainPage_Aktualisierung : CAssistentMainPage
    {
        public delegate CAssistentSchritt_Datenaktualisierung T_CreateDatenaktualisierung(CAssistentMainPage_Aktualisierung Parent);

        public event EventHandler CloseNowCompletedHandler;

        CAssistentSchritt_DatenaktualisierungBase m_Datenaktualisierung;

        /// <summary>CreateDatenaktualisierung may be null; the subclass then calls SetDatenaktualisierung.</summary>
        public CAssistentMainPage_Aktualisierung(T_CreateDatenaktualisierung CreateDatenaktualisierung, bool bResetAll, bool bIgnoreMeteredOderAusgeschaltet)
            : base("Datenaktualisierung")
        {
            CanClosePageHandler.Add(KannAbbrechen);
            if (CreateDatenaktualisierung != null)
                SetDatenaktualisierung(CreateDatenaktualisierung(this), bResetAll, bIgnoreMeteredOderAusgeschaltet);
        }

        /// <summary>Closing aborts the update, but not while a step of m_WaitForDatenaktualisierungen runs.</summary>
        async Task<bool> KannAbbrechen()
        {
            var Laufend = m_Datenaktualisierung?.GetLaufendeWaitForDatenaktualisierungen();
            if (Laufend == null || Laufend.Count == 0)
                return true;
            await DisplayAlert("Achtung", "Bitte warten, bis folgende Aktualisierung beendet ist: " + string.Join(", ", Laufend.ConvertAll(a => a.GetBezeichnung())), "OK");
            return false;
        }

        protected void SetDatenaktualisierung(CAssistentSchritt_DatenaktualisierungBase Datenaktualisierung, bool bResetAll, bool bIgnoreMeteredOderAusgeschaltet)
        {
            m_Datenaktualisierung = Datenaktualisierung;
            Datenaktualisierung.m_bResetAll = bResetAll;
            Datenaktualisierung.m_bIgnoreMeteredOderAusgeschaltet = bIgnoreMeteredOderAusgeschaltet;
            m_Schritte.Clear();
            m_Schritte.Add(Datenaktualisierung);
        }

        /// <summary>What the user does on the PC before a sync with the MobilKonverter.</summary>
        public virtual void GetHandlungsanweisungSyncMitPCMobilKonverter(List<string> Anweisungen)
        {
            Anweisungen.Add("Starten Sie am PC den MobilKonverter.");
            Anweisungen.Add("Scannen Sie den dort angezeigten QR-Code oder geben Sie dessen IP-Adresse ein.");
        }

        protected override async Task CloseNow()
        {
            m_Datenaktualisierung?.OnCloseDatenaktualisierung();
            await base.CloseNow();
            CloseNowCompletedHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
