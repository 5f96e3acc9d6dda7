/*
 * Fetches the site planner file list for the order app. It overrides the server command, the
 * Datenstand entry and the network setting, and grants access unconditionally. Everything else is
 * inherited from the planner file-list base class.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	internal class CDatenaktualisierungAuftrag_Dateiliste_BstPlaner : PelbeRen.BstPlaner.Datenaktualisierung.CDatenaktualisierung_Dateiliste_BstPlaner
	{
		//************************************************
		public CDatenaktualisierungAuftrag_Dateiliste_BstPlaner(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
		{
		}//public CDatenaktualisierungAuftrag_Dateiliste_BstPlaner
		//************************************************
		public override string GetCommand()
		{
			// Server command name this subclass sends instead of the base class's command.
			return "XamFileListMFAuftragBstPlaner";
		}//public override string GetCommand
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// The planner status is written to the order app's Datenstand info.
			return Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropBstPlaner;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the "Baustellenplaner" network setting, registered under key "BSTP".
			return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_BstPlaner;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// The access check for this step always passes.
			return true;
		}//protected override bool HabeZugangsrecht		
		//************************************************
	}//internal class CDatenaktualisierungAuftrag_Dateiliste_BstPlaner
}//namespace LibAuftrag.Datenaktualisierung
