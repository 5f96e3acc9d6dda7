/*
 * Abstract base for this app's data-update assistant steps. It forwards the parent and short label
 * to the FenveLio step and supplies CInfoUeberDatenstand.Current as the data-state info.
 */
using SysaLin;
using FenveLio.Assistenten;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.ValueConverter;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Assistenten
{
	public abstract class CAssistentSchritt_Datenaktualisierung_SysaLin :
		FenveLio.Assistenten.CAssistentSchritt_Datenaktualisierung_SysaLin
	{
		public CAssistentSchritt_Datenaktualisierung_SysaLin(CAssistentMainPage _Parent, string _Kurzbezeichnung)
			: base(_Parent, _Kurzbezeichnung)
		{
		}

		protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
		{
			return CInfoUeberDatenstand.Current;
		}
	}
}
