/*
 * Android implementation of the special-features interface. It always reports that background
 * refresh is available. Widget updates do nothing here. Background jobs are rescheduled by passing
 * the platform job scheduler to the main activity.
 */
using FenveLio.Datenaktualisierung;
using FenveLio.SpecialFeatures;

namespace FenveLio.Android
{
    public class CSpecialFeatures_FenveLio_Android : ISpecialFeaturesBase
    {
        /// <summary>
        /// Empty and virtual, so subclasses can supply the widget refresh.
        /// </summary>
        public virtual void UpdateWidgets (ObbeNex.Base.IDatenaktualisierungBase Datenaktualisierung)
        {
        }

        public void UpdateBackgroundJobs ()
        {
            // Jobs are updated only when the last known context is the main activity and a
            // scheduler can be obtained. With no context, another context type or no scheduler,
            // the method returns without doing anything.
            var lastContext = PlattformSpecific.Android.CGlobalContextVerwaltung_Android.GetLastContext ();
            if (lastContext == null)
            {
                return;
            }
            if (lastContext is
                PlattformSpecific.Android.AndroidMainActivity)
            {
                var mainActivity =
                    (lastContext as
                        PlattformSpecific.Android.AndroidMainActivity);
                var JobScheduler =
                    PlattformSpecific.Android.Jobs.CJobSchedulerHelper.GetJobScheduler (
                        lastContext);
                if (JobScheduler == null)
                {
                    return;
                }

                mainActivity.UpdateJobs (JobScheduler);
            }

            return;
        }

        public bool HasAktualisierungImHintergrund ()
        {
            return true;
        }
    }
}
