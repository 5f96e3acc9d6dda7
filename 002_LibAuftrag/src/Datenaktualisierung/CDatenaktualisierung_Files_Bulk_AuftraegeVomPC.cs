/*
 * Bulk data-update step for orders coming from the PC. It moves a batch of files together, up to
 * the count given by _nSendeGemeinsam, and labels itself with a running part number. It reads its
 * status from the order data-status singleton and its network setting from the order network
 * configuration. Its files go under "ProjektePC" with the extension "xmfa".
 */
using System;
using System.Collections.Generic;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using ObbeNex.Base;

namespace LibAuftrag.Datenaktualisierung
{
    class CDatenaktualisierung_Files_Bulk_AuftraegeVomPC : CDatenaktualisierung_Files_Bulk
    {
        /// <summary>
        /// Part number shown in the label, for example 3 gives "Aufträge vom PC Teil 3".
        /// </summary>
        private int m_nLfdNr;
		public CDatenaktualisierung_Files_Bulk_AuftraegeVomPC(CAssistentSchritt_DatenaktualisierungBase _Parent, List<string> _Dateinamen, int _nSendeGemeinsam, int _nLfdNr) : base(_Parent, _Dateinamen, _nSendeGemeinsam)
        {
            m_nLfdNr = _nLfdNr;
        }
        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberMFAuftragDatenstand.Current.m_PropNeueJobsVomPC;
        }
        public override string GetCommand()
        {
            return "XamFilesBulkMFA";
        }
        public override string GetBezeichnung()
        {
            return String.Format("Aufträge vom PC Teil {0}", m_nLfdNr);
        }
        protected override WebServerBase.Datenaktualisierung.CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_AbgleichNeueJobsVomPC;
        }
        /// <summary>
        /// No access right has to be checked before starting, and HabeZugangsrecht always grants
        /// it.
        /// </summary>
        protected override bool NeedForStart_Zugangsrecht()
        {
            return false;
        }

        protected override bool HabeZugangsrecht()
        {
            return true;
        }
        public override string GetSubDir(string DestFilename)
        {
            return "ProjektePC";
        }
        public override string GetExtension(string DestFilename)
        {
            return "xmfa";
        }
        /// <summary>
        /// Name and extension are joined with no separator, so any dot has to be part of Extension
        /// already.
        /// </summary>
        public override string GetLocalFileName(string DestFilename, string Extension)
        {
            return DestFilename + Extension;
        }
    }
}
