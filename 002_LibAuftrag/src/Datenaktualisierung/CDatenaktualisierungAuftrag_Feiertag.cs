/*
 * Fetches holiday data for the order app. Only the Datenstand entry and the network setting differ
 * from the holiday base class, and access is always granted.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	internal class CDatenaktualisierungAuftrag_Feiertag : PelbeRen.Termine.Datenaktualisierung.CDatenaktualisierung_Feiertag
	{
		//************************************************
		public CDatenaktualisierungAuftrag_Feiertag(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
		{
		}//public CDatenaktualisierungAuftrag_Feiertag
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// Holiday status is recorded in the order app's Datenstand info, not in the base
			// class's own entry.
			return Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropFeiertage;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the "Feiertage" network setting, registered under key "URL".
			return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Feiertage;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// The access check for this step always passes.
			return true;
		}//protected override bool HabeZugangsrecht
		//************************************************
	}//internal class CDatenaktualisierungAuftrag_Feiertag
}//namespace LibAuftrag.Datenaktualisierung
