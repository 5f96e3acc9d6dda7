using System;
using Android.App;
using Android.App.Job;
using AndroidX.Core.App;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// The job service of a periodic background update: each start runs one update (StarteAktualisierung)
    /// and, if the user is to be told, shows its progress in a notification that the derived class fills
    /// (GetNotificationInfo) and refreshes (ShowOrUpdateNotification). The update reports its end with
    /// OnAktualisierungFinished, which ends the job.
    /// </summary>
    public abstract class AktualisierungImHintergrundServiceBase : JobService
    {
        private const int NOTIFICATION_ID = 1;
        private const string CHANNEL_ID = "Datenaktualisierung";

        /// <summary>When the current run started.</summary>
        protected DateTime m_CurStartZeit;

        protected abstract Int32 GetSekundenPeriodischeAktualisierung();
        protected abstract DateTime? GetLastStartZeit();
        protected abstract void SetLastStartZeit(DateTime? NewValue);
        protected abstract bool NeedToNotifyUser();
        protected abstract void GetNotificationInfo(out string Title, out string Content);
        protected abstract int GetSmallIcon();

        /// <summary>Starts the update of this run; true while it goes on (it ends with OnAktualisierungFinished).</summary>
        protected abstract bool StarteAktualisierung(JobParameters jobParam);

        public override bool OnStartJob(JobParameters jobParam)
        {
            // Android may start a periodic job early in its window or again after a reboot: a start less
            // than half a period after the last one is skipped.
            DateTime? LastStart = GetLastStartZeit();
            if (LastStart != null && (DateTime.Now - LastStart.Value).TotalSeconds < GetSekundenPeriodischeAktualisierung() / 2)
            {
                return false;
            }
            m_CurStartZeit = DateTime.Now;
            SetLastStartZeit(m_CurStartZeit);
            ShowOrUpdateNotification();
            return StarteAktualisierung(jobParam);
        }

        protected void ShowOrUpdateNotification()
        {
            if (!NeedToNotifyUser())
            {
                return;
            }
            GetNotificationInfo(out string Title, out string Content);
            Notification Info = new NotificationCompat.Builder(this, CHANNEL_ID)
                .SetContentTitle(Title)
                .SetContentText(Content)
                .SetSmallIcon(GetSmallIcon())
                .Build();
            ((NotificationManager)GetSystemService(NotificationService)).Notify(NOTIFICATION_ID, Info);
        }

        /// <summary>The update has ended: the notification shows the final state and the job is finished.</summary>
        public virtual void OnAktualisierungFinished(JobParameters jobParam)
        {
            ShowOrUpdateNotification();
            JobFinished(jobParam, false);
        }
    }
}
