/*
 * Declares an abstract background-update assistant step that only forwards its append function and
 * short label to the base step constructor.
 */
using Xamarin.Forms;
using WebServerBase.Assistenten;
using ObbeNex.Base;
using FenveLio.Datenaktualisierung;

namespace JobBasedPrgBase.Datenaktualisierung
{
	public abstract class CAssistentSchritt_Datenaktualisierung_ImHintergrund_JobBasedPrg : CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin
	{
		public CAssistentSchritt_Datenaktualisierung_ImHintergrund_JobBasedPrg(T_AppendAktualisierungenFct _AppendAktualisierungenFct, string _Kurzbezeichnung) : base(_AppendAktualisierungenFct, _Kurzbezeichnung)
		{ }
	}
}
