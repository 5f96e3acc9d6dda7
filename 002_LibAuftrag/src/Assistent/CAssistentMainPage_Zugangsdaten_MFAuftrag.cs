/*
 * Names the mobile converter for the access-data assistant and refuses a switch to the Seltavex
 * connection type if CZugangsdaten.IstVerbindungsTypWebServer was true when this page was created.
 */
using System;
using System.Threading.Tasks;
using WebServerBase.Assistenten;
using WebServerBase.Zugangsdaten;

namespace LibAuftrag.Assistent
{
	public class CAssistentMainPage_Zugangsdaten_MFAuftrag : CAssistentMainPage_Zugangsdaten
	{
		/// <summary>
		/// Read once at construction, so later connection-type changes don't lift the restriction.
		/// </summary>
		bool		m_bInitialVerbindungMFWebServer = CZugangsdaten.IstVerbindungsTypWebServer;

		public override string GetNameMobilkonverter()
		{
			return "MF Dach/MF Handwerk";
		}

		public override async Task<string>	KannWaehlenVerbindungstyp(T_VerbindungsTyp m_Typ)
		{
			if (m_bInitialVerbindungMFWebServer && m_Typ == T_VerbindungsTyp.VerbindungsTyp_Seltavex)
				return "Es kann nur durch Neuinstallation zurück auf Verbindungstyp " + GetNameMobilkonverter() + " gewechselt werden.";
			return await base.KannWaehlenVerbindungstyp(m_Typ);
		}
	}
}
