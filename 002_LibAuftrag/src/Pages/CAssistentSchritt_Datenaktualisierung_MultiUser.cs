/*
 * Data update step for the multi-user update assistant, shown with the title "Prüfe Login". It
 * adds no data updates of its own. It takes the data status from CInfoUeberMFAuftragDatenstand and
 * the access right from CZugangsrechtAuftrag, and reports MitZugangsrecht as true. The
 * access-right update it creates reaches the login view through m_Parent here and that page's
 * m_Parent. It uses that path to read the credentials and to record the login.
 */
using System;
using System.Collections.Generic;
using WebServerBase.DownloadTask;
using WebServerBase.Datenaktualisierung;
using LibAuftrag.Datenaktualisierung;
using LibAuftrag.Base;

using ObbeNex.Base;
using JobBasedPrgBase.Assistent;
using JobBasedPrgBase.Base;

using WebServerBase;

namespace LibAuftrag.Pages
{
    internal class CAssistentSchritt_Datenaktualisierung_MultiUser : CAssistentSchritt_Datenaktualisierung_JobBasedPrg
    {
        #region eigene Funktionen ...

        public CAssistentSchritt_Datenaktualisierung_MultiUser(CAssistentMainPage_Aktualisierung_MultiUser _Parent)
            : base(_Parent, "Prüfe Login")
        {
            m_Parent = _Parent;
        }

        #endregion

        #region Funktionen aus CAssistentSchritt_DatenaktualisierungBase

        /// <summary>
        /// The list is left unchanged.
        /// </summary>
        protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array)
        {
        }

        protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
        {
            return CInfoUeberMFAuftragDatenstand.Current;
        }

        #endregion

        #region Funktionen aus CAssistentSchritt_Datenaktualisierung_JobBasedPrg

        public override CZugangsrechtJobBasedPrg GetZugangsrecht()
        {
            return CZugangsrechtAuftrag.Current;
        }

        public override bool MitZugangsrecht()
        {
            return true;
        }

        #endregion

        #region Funktionen aus CAssistentSchritt_Datenaktualisierung

        protected override CDatenaktualisierung_Zugangsrecht CreateDatenaktualisierung_Zugangsrecht()
        {
            // The new object gets this step so it can reach m_Parent.m_Parent, the login view.
            // There it fetches the credentials and fills in the logged-in data.
            return new CDatenaktualisierung_Zugangsrecht_Auftrag_MultiUser(this);
        }


        #endregion

        #region Option

        internal CAssistentMainPage_Aktualisierung_MultiUser m_Parent;

        #endregion
    }
}
