/*
 * Data-update step that sends the site-diary jobs to the PC. It uses a new CBautagebuchDoc and the
 * site-diary job list, and it sends its own command name. It reports its status through the order
 * module's data-status singleton.
 */
using WebServerBase.Assistenten;
using ObbeNex.Base;

namespace LibAuftrag.Datenaktualisierung
{
	public class CDatenaktualisierung_DateiContent_SendeJobZumPC_Bautagebuch : JobBasedPrgBase.Datenaktualisierung.CDatenaktualisierung_DateiContent_SendeJobZumPC
	{
		public CDatenaktualisierung_DateiContent_SendeJobZumPC_Bautagebuch(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste_Jobs_Bautagebuch _Dateiliste) : base(new DocView.CBautagebuchDoc(), _Parent, _Dateiliste)
		{

		}

		public override string GetCommand()
		{
			// Command name sent to the server for this step.
			return "XamFileJobZumPCBautagebuch";
		}
		protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
		{
			return CInfoUeberMFAuftragDatenstand.Current;
		}
	}
}
