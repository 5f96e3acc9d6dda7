/*
 * Base for the Android job service that runs background data refresh and keeps its notification
 * current. The refresh step pushes running and waiting task counts, which are stored together with
 * the current download byte total; each push rebuilds the notification text. Starting a job resets
 * the download counter before the base class starts it. The refresh period in seconds comes from
 * the abstract per-network setting in minutes.
 */
using System;
using Android.App.Job;
using FenveLio.Assistenten;
using FenveLio.Datenaktualisierung;
using PlattformSpecific.Android;
using WebServerBase.Assistenten;
using ObbeNex.Download;
using ObbeNex.Base;

namespace FenveLio.Android
{
    public abstract class DatenaktualisierungImHintergrundServiceBase : AktualisierungImHintergrundServiceBase
    {
        /// <summary>
        /// Written with Interlocked.Exchange from the step's callback and read with
        /// Interlocked.Add(…, 0) when building the notification, so each read sees a whole value.
        /// </summary>
        private int m_CountRunningTasks;
        private int m_CountWartendeTasks;
        /// <summary>
        /// Snapshot of the downloaded byte count taken at each task-count change and shown in the
        /// notification.
        /// </summary>
        private long m_LastLengthContentDatenDownload;

        protected abstract int GetNetworkConfigAktualisierungZeitspanneInMinuten();

        public void OnCountRunningTasksChanged(CountTasksInfo CountInfo)
        {
            System.Threading.Interlocked.Exchange(ref m_CountRunningTasks, CountInfo.CountRunning);
            System.Threading.Interlocked.Exchange(ref m_CountWartendeTasks, CountInfo.CountWartend);
            m_LastLengthContentDatenDownload = CDownloadImmediate.GetLengthContentDatenDownload();
            ShowOrUpdateNotification();
        }


        public override bool OnStartJob(JobParameters jobParam)
        {
            // Resetting here makes the byte total in the notification count only the current job
            // run.
            CDownloadImmediate.ResetLengthContentDatenDownload();
            return base.OnStartJob(jobParam);
        }

        protected override Int32 GetSekundenPeriodischeAktualisierung()
        {
            // Example: 15 minutes from the network config gives 60 * 15 = 900 seconds.
            return 60 * GetNetworkConfigAktualisierungZeitspanneInMinuten();
        }

        /// <summary>
        /// Static, so the last start time is shared by every instance and derived service in the
        /// process, including new service instances.
        /// </summary>
        private static DateTime? m_LastStartZeit = null;

        protected override DateTime? GetLastStartZeit()
        {
            return m_LastStartZeit;
        }

        protected override void SetLastStartZeit(DateTime? NewValue)
        {
            m_LastStartZeit = NewValue;
        }

        protected override bool NeedToNotifyUser()
        {
            return true;
        }

        protected override void GetNotificationInfo(out string Title, out string Content)
        {
            Title = "CALRIRO Datenaktualisierung";
            // Adding 0 atomically reads the current value without changing it.
            int CountRunningTasks = System.Threading.Interlocked.Add(ref m_CountRunningTasks, 0);
            int CountWartendeTasks = System.Threading.Interlocked.Add(ref m_CountWartendeTasks, 0);
            // Produces text like "14:05 gestartet, 2 wartende 1 aktive Prozesse, …" with the
            // formatted byte total last.
            Content = string.Format("{0:HH:mm} gestartet, {1} wartende {2} aktive Prozesse,  {3} übertragen", 
                m_CurStartZeit, CountWartendeTasks, CountRunningTasks, 
                CFileHelper.GetFileSizeText(m_LastLengthContentDatenDownload));
        }

        public override void OnAktualisierungFinished(JobParameters jobParam)
        {
            base.OnAktualisierungFinished(jobParam);
        }
    }
}
