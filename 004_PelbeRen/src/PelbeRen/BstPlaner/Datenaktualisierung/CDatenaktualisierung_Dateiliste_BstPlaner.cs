/*
 * File list step of the planner data refresh. It supplies the display name and the server command
 * for fetching the planner file list, uses the planner network setting, and runs only when the
 * user has main planner access.
 */
using ObbeNex.Base;
using WebServerBase;
using WebServerBase.Zugriffsrechte;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;

namespace PelbeRen.BstPlaner.Datenaktualisierung
{
    public class CDatenaktualisierung_Dateiliste_BstPlaner : CDatenaktualisierung_Dateiliste
    {
        public CDatenaktualisierung_Dateiliste_BstPlaner(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "Baustellenplaner";
        }

        public override string GetCommand()
        {
            return "XamFileListBstPlaner";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_BstPlaner;
        }

        protected override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_BstPlaner.m_MainZugang;
        }
    }
}
