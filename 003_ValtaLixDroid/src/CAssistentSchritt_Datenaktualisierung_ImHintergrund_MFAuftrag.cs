/*
 * Supplies the order-specific parts of a background data-update run. The constructor adds no state
 * and passes the job service, job parameters, append callback and short label to the base
 * unchanged. The two overrides give the base the data-state info and the access-right step it asks
 * for.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using JobBasedPrgBase.Android;
using Android.App.Job;
using FenveLio.Datenaktualisierung;
using ObbeNex.Base; // CInfoUeberDatenstandBase

namespace ValtaLix.Droid
{
	public class CAssistentSchritt_Datenaktualisierung_ImHintergrund_MFAuftrag : CDatenaktualisierungImHintergrund_JobBasedPrg_Android
	{
        /// <summary>
        /// Every argument goes straight to the base, so creation order and ownership stay as the
        /// base defines them.
        /// </summary>
        public CAssistentSchritt_Datenaktualisierung_ImHintergrund_MFAuftrag
            (
            FenveLio.Android.DatenaktualisierungImHintergrundServiceBase _jobService,
            JobParameters _jobParam,
            CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin.T_AppendAktualisierungenFct _AppendAktualisierungenFct,
            string _Kurzbezeichnung
            )
            : base
            (
            
			_jobService,
			_jobParam,
			_AppendAktualisierungenFct,
            _Kurzbezeichnung
            )
        {
        }

        /// <summary>
        /// Returns the static Current instance instead of a new object, so each run reports against
        /// the same data-state object.
        /// </summary>
        protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
        {
            return LibAuftrag.Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current;
        }

        /// <summary>The order app's own access-right step, as the foreground run uses (order rights, asked with T=AUF).</summary>
        protected override WebServerBase.Datenaktualisierung.CDatenaktualisierung_Zugangsrecht CreateDatenaktualisierung_Zugangsrecht()
        {
            // Passes this run into the step, so the step is bound to the background task that
            // created it.
            return new LibAuftrag.Datenaktualisierung.CDatenaktualisierung_Zugangsrecht_Auftrag_ImHintergrund(this);
        }
	}
}
