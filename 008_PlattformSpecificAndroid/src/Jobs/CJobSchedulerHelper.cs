using Android.App.Job;
using Android.Content;

namespace PlattformSpecific.Android.Jobs
{
    public static class CJobSchedulerHelper
    {
        /// <summary>The system's job scheduler; null when the device has none.</summary>
        public static JobScheduler GetJobScheduler(Context _Context)
        {
            return _Context.GetSystemService(Context.JobSchedulerService) as JobScheduler;
        }
    }
}
