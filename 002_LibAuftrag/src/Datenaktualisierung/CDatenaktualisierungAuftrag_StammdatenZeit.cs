/*
 * Fetches time master data for the order app. It writes its status to the order app's Datenstand
 * info, runs under the Always network setting, and grants access unconditionally.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	public class CDatenaktualisierungAuftrag_StammdatenZeit : PelbeRen.ZeitmgmtBase.Datenaktualisierung.CDatenaktualisierung_StammdatenZeit
	{
		//************************************************
		public CDatenaktualisierungAuftrag_StammdatenZeit(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
		{
		}//public CDatenaktualisierungAuftrag_StammdatenZeit
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// Time master data status is written to the order app's Datenstand info.
			return CInfoUeberMFAuftragDatenstand.Current.m_PropStammdatenZeit;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the fixed Always network setting, so it has no configurable entry in the order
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
	}//public class CDatenaktualisierungAuftrag_StammdatenZeit
}//namespace LibAuftrag.Datenaktualisierung
