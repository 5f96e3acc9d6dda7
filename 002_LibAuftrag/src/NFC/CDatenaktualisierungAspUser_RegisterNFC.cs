/*
 * Sets up a one-step assistant that registers an NFC tag. The main page keeps the entry page, and
 * the step keeps the main page, so the single update it runs can reach the entered data through
 * these m_Parent links.
 */
using LibAuftrag.Datenaktualisierung;
using ObbeNex.Base;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LibAuftrag.NFC
{
    /// <summary>
    /// Schritt im Assistenten für die Registrierung eines NFC-Tags
    /// </summary>
    class CAssistentSchritt_Datenaktualisierung_RegisterNFC : WebServerBase.Assistenten.CAssistentSchritt_Datenaktualisierung
    {
        internal CAssistentMainPage_Aktualisierung_RegisterNFC m_Parent;
        public CAssistentSchritt_Datenaktualisierung_RegisterNFC(CAssistentMainPage_Aktualisierung_RegisterNFC _Parent)
            : base(_Parent, "Prüfe Login")
        {
            m_Parent = _Parent;
        }

        protected  override void AppendAktualisierungen(List<WebServerBase.Datenaktualisierung.CDatenaktualisierungBase> Array)
        {
            // The step holds exactly one update, the NFC registration.
            Array.Add(new CDatenaktualisierung_RegisterNFC(this));
        }

        /// <summary>
        /// Achtung: überschrieben
        /// </summary>
        /// <returns></returns>
        public override bool MitZugangsrecht()
        {
            // Returns false where the base class would otherwise decide, unlike the form-file
            // updaters, whose own access check always allows.
            return false;
        }
    }

    /// <summary>
    /// Assistent für die Registrierung eines NFC-Tags
    /// </summary>
    class CAssistentMainPage_Aktualisierung_RegisterNFC : WebServerBase.Assistenten.CAssistentMainPage_Aktualisierung
    {
        internal PageRegisterNFCTag m_Parent;
        public CAssistentMainPage_Aktualisierung_RegisterNFC(PageRegisterNFCTag _Parent)
            : base(null, false, false)
        {
            m_Parent = _Parent;
            SetDatenaktualisierung(new CAssistentSchritt_Datenaktualisierung_RegisterNFC(this), false, false);
        }
    }
}
