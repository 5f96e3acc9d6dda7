/*
 * Data-update step listing the site-diary job files. It sends its own command name and uses the
 * order module's shared network configuration.
 */
using WebServerBase.Assistenten;

namespace LibAuftrag.Datenaktualisierung
{   
    public class CDatenaktualisierung_Dateiliste_Jobs_Bautagebuch : JobBasedPrgBase.Datenaktualisierung.CDatenaktualisierung_Dateiliste_Jobs
    {
        public CDatenaktualisierung_Dateiliste_Jobs_Bautagebuch(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetCommand()
        {
            // Server command for this list; the order job list uses "XamFileListJobsAuftrag"
            // instead.
            return "XamFileListJobsBautagebuch";
        }
        protected override JobBasedPrgBase.Datenaktualisierung.CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig()
        {
            return CDatenaktualisierungMFAuftragNetworkConfig.Current;
        }
    }
}
