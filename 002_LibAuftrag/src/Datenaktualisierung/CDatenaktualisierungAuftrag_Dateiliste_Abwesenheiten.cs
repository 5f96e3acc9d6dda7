/*
 * Fetches the absence file list for the order app. It overrides only the server command, the
 * Datenstand entry and the network setting, and grants access unconditionally. All other behaviour
 * comes from the absence file-list base class.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	internal class CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten : PelbeRen.Abwesenheiten.Datenaktualisierung.CDatenaktualisierung_Dateiliste_Abwesenheiten
	{
		//************************************************
		public CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
		{
		}//public CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten
		//************************************************
		public override string GetCommand()
		{
			// Server command name this subclass sends instead of the base class's command.
			return "XamFileListMFAuftragAbwesenheiten";
		}//public override string GetCommand
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// The absence status is recorded in the order app's Datenstand info instead of the
			// base class's entry.
			return Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropAbwesenheiten;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the "Abwesenheiten" network setting, registered under key "AL".
			return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Abwesenheiten;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// The access check for this step always passes.
			return true;
		}//protected override bool HabeZugangsrecht		
		//************************************************
	}//internal class CDatenaktualisierungAuftrag_Dateiliste_Abwesenheiten
}//namespace LibAuftrag.Datenaktualisierung
