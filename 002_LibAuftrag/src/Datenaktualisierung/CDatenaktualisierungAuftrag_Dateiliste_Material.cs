/*
 * Fetches the material file list for the order app. It overrides the server command, the
 * Datenstand entry and the network setting, and grants access unconditionally. It also holds a
 * reference to the inspect step and will not start while that step is running or waiting, so the
 * material list follows the order inspection.
 */
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	internal class CDatenaktualisierungAuftrag_Dateiliste_Material : PelbeRen.Material.Datenaktualisierung.CDatenaktualisierung_Dateiliste_Material
	{
		//************************************************
		internal CDatenaktualisierungAuftrag_InspectAuftraege m_InspectAuftraege;
		//************************************************
		public CDatenaktualisierungAuftrag_Dateiliste_Material(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent,CDatenaktualisierungAuftrag_InspectAuftraege _InspectAuftraege) : base(_Parent)
		{
			// Stored only for CanStartTaskNow. A null value would fail there when the start check
			// runs.
			m_InspectAuftraege=_InspectAuftraege;
		}//public CDatenaktualisierungAuftrag_Dateiliste_Material
		//************************************************
		public override string GetCommand()
		{
			// Server command name this subclass sends instead of the base class's command.
			return "XamFileListMFAuftragMat";
		}//public override string GetCommand
		//------------------------------------------------
		protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo()
		{
			// The material status is written to the order app's Datenstand info.
			return Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropMaterial;
		}//protected override CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the "Material" network setting, registered under key "MAT".
			return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Material;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// The access check for this step always passes.
			return true;
		}//protected override bool HabeZugangsrecht
		//------------------------------------------------
		protected override bool CanStartTaskNow()
		{
			// The base start conditions are checked first. Any of them blocking is enough to hold
			// the step back.
			if (base.CanStartTaskNow()==false)
			{
				return false;
			}//if (base.CanStartTaskNow()==false)
			//----------------------------------------
			if (m_InspectAuftraege.IstRunningOderWartestellung()==true)
			{
				// The step waits while the inspect step is running or waiting, so material work
				// starts only after the order inspection has ended.
				return false;
			}//if (m_InspectAuftraege.IstRunningOderWartestellung()==true)
			//----------------------------------------
			return true;
			//----------------------------------------
		}//protected override bool CanStartTaskNow		
		//************************************************
	}//internal class CDatenaktualisierungAuftrag_Dateiliste_Material
}//namespace LibAuftrag.Datenaktualisierung
