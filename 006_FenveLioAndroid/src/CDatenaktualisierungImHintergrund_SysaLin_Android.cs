/*
 * Runs a background data refresh step on Android and reports its progress and end to the job
 * service that started it. The constructor keeps the service and its job parameters and subscribes
 * to the base step's task-count event, so each count change reaches the service's notification. On
 * close, it saves the modified data-state info and then tells the service the job is done.
 */
using Android.App.Job;
using FenveLio.Assistenten;
using FenveLio.Datenaktualisierung;
using ObbeNex.Base;
using WebServerBase.Assistenten;

namespace FenveLio.Android
{
    public abstract class CDatenaktualisierungImHintergrund_SysaLin_Android :
        CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin
    {
        private DatenaktualisierungImHintergrundServiceBase m_jobService;
        private JobParameters m_jobParam;
        /// <summary>
        /// Starts at 0 and is set to 1 atomically on the first close, so the save-and-finish block
        /// runs at most once, even for repeated or concurrent calls.
        /// </summary>
        private int m_OnCloseDatenaktualisierungCalled;

        public CDatenaktualisierungImHintergrund_SysaLin_Android(
            DatenaktualisierungImHintergrundServiceBase _jobService, JobParameters _jobParam,
            T_AppendAktualisierungenFct _AppendAktualisierungenFct, string _Kurzbezeichnung) :
                base(_AppendAktualisierungenFct, _Kurzbezeichnung)
        {
            m_jobParam = _jobParam;
            m_jobService = _jobService;

            m_OnCountRunningTasksChanged += (o, CountInfo) => { OnCountRunningTasksChanged(CountInfo); };
        }

        private void OnCountRunningTasksChanged(CountTasksInfo CountInfo)
        {
            m_jobService.OnCountRunningTasksChanged(CountInfo);
        }

        protected override void OnCloseDatenaktualisierung()
        {
            if (System.Threading.Interlocked.Exchange(ref m_OnCloseDatenaktualisierungCalled, 1) == 0)
            {
                CInfoUeberDatenstandBase.SaveModifiedAsync(GetInfoUeberDatenstand());

                // The stored job parameters identify the job run that the service is finishing.
                m_jobService.OnAktualisierungFinished(m_jobParam);
            }
        }
    }
}
