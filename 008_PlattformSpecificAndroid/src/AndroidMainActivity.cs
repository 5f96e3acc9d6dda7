using Android.App.Job;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// Base of the apps' main activities: sets up Xamarin.Forms, records itself as the last context
    /// (so CSpecialFeatures can reach it) and (re)schedules the app's background jobs in UpdateJobs.
    /// </summary>
    public abstract class AndroidMainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CGlobalContextVerwaltung_Android.SetLastContext(this);
            CPlattformSpecific_Android.Init();
        }

        protected override void OnResume()
        {
            base.OnResume();
            CGlobalContextVerwaltung_Android.SetLastContext(this);
            CActionMFMobil_Android.Init(this);
        }

        /// <summary>Schedules or cancels the app's background jobs as its settings say.</summary>
        public abstract void UpdateJobs(JobScheduler jobScheduler);
    }
}
