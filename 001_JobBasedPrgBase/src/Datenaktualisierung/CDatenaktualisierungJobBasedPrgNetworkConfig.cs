/*
 * Defines the network settings for this program's data update. It registers two boolean properties
 * in the "Dokumente" group, one for pulling new jobs from the PC and one for sending edited mobile
 * jobs back, and both default to true.
 */
using System;
using WebServerBase.Datenaktualisierung;
using FenveLio.Datenaktualisierung;


namespace JobBasedPrgBase.Datenaktualisierung
{
	public class CDatenaktualisierungJobBasedPrgNetworkConfig : CDatenaktualisierungNetworkConfigBase
	{

		public CDatenaktualisierungNetworkProperty m_AbgleichNeueJobsVomPC;
		public CDatenaktualisierungNetworkProperty m_AbgleichMobilJobsZumPC;

		/// <summary>
		/// The constructor is protected, so only derived configurations create instances, and each
		/// of them registers both properties here.
		/// </summary>
		protected CDatenaktualisierungJobBasedPrgNetworkConfig()
		{
			m_AbgleichNeueJobsVomPC		= AddNetworkProperty("Dokumente", "meine Aufträge vom PC", "PC", T_DatenaktualisierungNetworkTyp.Boolean, () => true);
			m_AbgleichMobilJobsZumPC	= AddNetworkProperty("Dokumente", "meine bearbeiteten mobilen Aufträge zum PC", "MO", T_DatenaktualisierungNetworkTyp.Boolean, () => true);
		}
	}

}
