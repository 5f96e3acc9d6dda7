using Android.App.Job;
using FenveLio.Android;

namespace JobBasedPrgBase.Android
{
    /// <summary>
    /// One background update run of a job-based app, tied to the Android job that started it
    /// (closing the run ends the job).
    /// </summary>
    public abstract class CDatenaktualisierungImHintergrund_JobBasedPrg_Android : CDatenaktualisierungImHintergrund_SysaLin_Android
    {
        public CDatenaktualisierungImHintergrund_JobBasedPrg_Android(DatenaktualisierungImHintergrundServiceBase _jobService, JobParameters _jobParam,
            T_AppendAktualisierungenFct _AppendAktualisierungenFct, string _Kurzbezeichnung)
            : base(_jobService, _jobParam, _AppendAktualisierungenFct, _Kurzbezeichnung)
        {
        }
    }
}
