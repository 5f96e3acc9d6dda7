using System.Threading.Tasks;
using ObbeNex.Base;
using WebServerBase.Assistenten;

namespace PelbeRen.Datenaktualisierung
{
	/// <summary>
	/// The app's data update page: the foreground update always respects the network settings
	/// (metered or switched-off categories are not forced). As the ValtaLix page does, it saves the
	/// data state when it closes and when the app stops.
	/// </summary>
	public class CAssistentMainPage_Aktualisierung_MFBase : CAssistentMainPage_Aktualisierung
	{
		public CAssistentMainPage_Aktualisierung_MFBase(T_CreateDatenaktualisierung CreateDatenaktualisierung, bool bResetAll)
			: base(CreateDatenaktualisierung, bResetAll, false)
		{
		}

		protected override Task CloseNow()
		{
			CInfoUeberDatenstandBase.SaveModifiedAsync(CInfoUeberDatenstand.Current);
			return base.CloseNow();
		}

		public override void OnStopApplicationNow()
		{
			CInfoUeberDatenstandBase.SaveModifiedAsync(CInfoUeberDatenstand.Current);
			base.OnStopApplicationNow();
		}
	}
}
