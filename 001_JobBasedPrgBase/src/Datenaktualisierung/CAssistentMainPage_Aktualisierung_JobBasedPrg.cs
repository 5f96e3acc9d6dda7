/*
 * Saves the data-status info object whenever the update assistant closes or the application stops.
 * Derived classes supply that object through GetInfoUeberDatenstand, and both paths pass it to
 * SaveModifiedAsync before handing control to the base class.
 */
using WebServerBase.Assistenten;
using ObbeNex.Base;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
using FenveLio.Datenaktualisierung;
using WebServerBase.Zugangsdaten;

namespace JobBasedPrgBase.Datenaktualisierung
{
	public abstract class CAssistentMainPage_Aktualisierung_JobBasedPrg : CAssistentMainPage_Aktualisierung
	{
		protected abstract CInfoUeberDatenstandBase GetInfoUeberDatenstand();

		public CAssistentMainPage_Aktualisierung_JobBasedPrg(T_CreateDatenaktualisierung CreateDatenaktualisierung, bool bResetAll)
	:	base(CreateDatenaktualisierung, bResetAll, false)
		{}

		protected override Task CloseNow()
		{
			// The returned task is not awaited, so closing goes on at once without waiting for the
			// save to finish.
			CInfoUeberDatenstandBase.SaveModifiedAsync(GetInfoUeberDatenstand());
			return base.CloseNow();
		}

		public override void OnStopApplicationNow()
		{
			CInfoUeberDatenstandBase.SaveModifiedAsync(GetInfoUeberDatenstand());
			base.OnStopApplicationNow();
		}
	}

}
