/*
 * Fetches user data for the order app. It writes its status to the order app's Datenstand info,
 * runs under the Always network setting, and grants access unconditionally.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	public class CDatenaktualisierungAuftrag_Nutzer : PelbeRen.ZeitmgmtBase.Datenaktualisierung.CDatenaktualisierung_Nutzer
	{
		//************************************************
		public CDatenaktualisierungAuftrag_Nutzer(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
		{
		}//public CDatenaktualisierungAuftrag_Nutzer
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// User status is recorded in the order app's Datenstand info instead of the base
			// class's entry.
			return Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropNutzer;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// This step uses the fixed Always setting and has no entry of its own in the order
			// network config.
			return CDatenaktualisierungNetworkProperty.Always;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// The access check for this step always passes.
			return true;
		}//protected override bool HabeZugangsrecht		
		//************************************************
	}//public class CDatenaktualisierungAuftrag_Nutzer
}//namespace LibAuftrag.Datenaktualisierung
