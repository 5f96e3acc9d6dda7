/*
 * Schedules or cancels one periodic background refresh job under a fixed job ID, given a period in
 * minutes and the service type to run. A period of zero or less cancels the job. A positive period
 * builds a persisted periodic job for that service. Because both paths use the same ID, each call
 * replaces or removes that single job.
 */
using Android.App;
using Android.App.Job;
using Android.Content;
using System;

namespace FenveLio.Android
{
    public static class CJob_DatenaktualisierungHintergrund_FenveLio
    {
        private const int JOB_ID = CJobMain.AktualisierungImHintergrundService_JOB_ID; // unique ID for specific job

        public static void UpdateJob(JobScheduler jobScheduler, Context context, int MinutenPeriodischeAktualisierung, 
            Type typeDatenaktualisierungImHintergrundService)
        {
            // With the mobile-converter connection type the period is forced to 0, so this call
            // always takes the cancel branch.
            if (WebServerBase.Zugangsdaten.CZugangsdaten.IstVerbindungsTypMobilKonverter)
            {
                MinutenPeriodischeAktualisierung = 0;
            }

            // Example: 15 minutes gives 15 * 60 * 1000 = 900000 ms; 0 or negative minutes give a
            // value of 0 or less and lead to cancellation.
            int JobPeriodischeAktualisierungMillisekunden = MinutenPeriodischeAktualisierung * 60 * 1000;

            if (JobPeriodischeAktualisierungMillisekunden > 0)
            {
                // https://developer.android.com/reference/android/app/job/JobInfo.Builder.html
                JobInfo.Builder builder = new JobInfo.Builder(JOB_ID,
                    new ComponentName(context, Java.Lang.Class.FromType(typeDatenaktualisierungImHintergrundService)));

                builder.SetPeriodic(JobPeriodischeAktualisierungMillisekunden);
                // A persisted job stays scheduled across device reboots.
                builder.SetPersisted(true);

                JobInfo jobInfoUpdatePeriodisch = builder.Build();

                try
                {
                    // Success is checked only by the assert, and any exception from scheduling is
                    // caught and dropped, so UpdateJob returns normally either way.
                    ObbeNex.CObject.ASSERT(jobScheduler.Schedule(jobInfoUpdatePeriodisch) == JobScheduler.ResultSuccess);
                }
                catch (System.Exception)
                {
                }
            }
            else
            {
                jobScheduler.Cancel(JOB_ID);
            }
        }
    }
}
