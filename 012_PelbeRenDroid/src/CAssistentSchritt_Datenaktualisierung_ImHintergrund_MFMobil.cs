/*
 * Builds one background update run for an Android job, handing the job service, its parameters,
 * the function that appends the update steps and a short name unchanged to the base run, and
 * answers its data state query with CInfoUeberDatenstand.Current.
 */
using Android.App.Job;
using FenveLio.Android;
using FenveLio.Datenaktualisierung;
using ObbeNex.Base;

namespace PelbeRen.Droid
{
	/// <summary>One background update run of the app; its data state is the app's own.</summary>
	public class CAssistentSchritt_Datenaktualisierung_ImHintergrund_MFMobil : CDatenaktualisierungImHintergrund_SysaLin_Android
	{
		public CAssistentSchritt_Datenaktualisierung_ImHintergrund_MFMobil(DatenaktualisierungImHintergrundServiceBase _jobService, JobParameters _jobParam,
			CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin.T_AppendAktualisierungenFct _AppendAktualisierungenFct, string _Kurzbezeichnung)
			: base(_jobService, _jobParam, _AppendAktualisierungenFct, _Kurzbezeichnung)
		{
		}

		protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
		{
			return CInfoUeberDatenstand.Current;
		}
	}
}
