/*
 * Fetches machine data for the order app. It replaces only the Datenstand entry and the network
 * setting of the machine base class; the access check is inherited.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	internal class CDatenaktualisierungAuftrag_Maschinen : PelbeRen.ZeitmgmtBase.Datenaktualisierung.CDatenaktualisierung_Maschinen
	{
		//************************************************
		public CDatenaktualisierungAuftrag_Maschinen(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
		{
		}//public CDatenaktualisierungAuftrag_Maschinen
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// Machine status is written to the order app's Datenstand info.
			return Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropMaschinen;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the "Maschinen" network setting, registered under key "MASCHL".
			return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Maschinen;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//************************************************
	}//internal class CDatenaktualisierungAuftrag_Maschinen
}//namespace LibAuftrag.Datenaktualisierung
