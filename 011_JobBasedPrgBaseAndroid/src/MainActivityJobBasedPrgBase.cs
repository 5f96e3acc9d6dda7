using Android.OS;
using JobBasedPrgBase.Base;
using PlattformSpecific.Android;

namespace JobBasedPrgBase.Android
{
    /// <summary>
    /// Base of the main activity of a job-based app: at start it registers the Android special
    /// features, so that the app's pages reach the job scheduler (UpdateBackgroundJobs -> UpdateJobs).
    /// </summary>
    public abstract class MainActivityJobBasedPrgBase : AndroidMainActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CSpecialFeaturesJobBasedPrg.Init(new CSpecialFeatures_JobBasedPrg_Android());
        }
    }
}
