/*
 * Data-update step listing the order job files. It sends its own command name and uses the same
 * shared network configuration as the site-diary job list.
 */
using WebServerBase.Assistenten;

namespace LibAuftrag.Datenaktualisierung
{   
    public class CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag : JobBasedPrgBase.Datenaktualisierung.CDatenaktualisierung_Dateiliste_Jobs
    {
        public CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetCommand()
        {
            return "XamFileListJobsAuftrag";
        }
        protected override JobBasedPrgBase.Datenaktualisierung.CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig()
        {
            return CDatenaktualisierungMFAuftragNetworkConfig.Current;
        }
    }
}
