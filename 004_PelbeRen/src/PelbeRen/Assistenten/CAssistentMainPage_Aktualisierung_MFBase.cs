using WebServerBase.Assistenten;

namespace PelbeRen.Datenaktualisierung
{
	/// <summary>
	/// The app's data update page: the foreground update always respects the network settings
	/// (metered or switched-off categories are not forced).
	/// </summary>
	public class CAssistentMainPage_Aktualisierung_MFBase : CAssistentMainPage_Aktualisierung
	{
		public CAssistentMainPage_Aktualisierung_MFBase(T_CreateDatenaktualisierung CreateDatenaktualisierung, bool bResetAll)
			: base(CreateDatenaktualisierung, bResetAll, false)
		{
		}
	}
}
