/*
 * Starts the main launcher activity and wires platform services into the shared Forms app.
 * OnCreate sets the tab and toolbar layouts before base.OnCreate, then initialises sound recording
 * and NFC before LoadApplication. Resume and new-intent events go on to the NFC plugin. UpdateJobs
 * schedules the background update service with the period from the shared network config.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using JobBasedPrgBase.Android;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ObbeNex;
using ObbeNex.SoundRecording;
using JobBasedPrgBase;
using PlattformSpecific.Android;
using PlattformSpecific.Android.SoundRecording;
using Android.Media;
using static Android.Resource;
using Plugin.NFC;
using Android.Content;
using ValtaLix.Droid;
using JobBasedPrgBase.Datenaktualisierung;
using Android.App.Job;
using FenveLio.Datenaktualisierung;
using Android;
using FenveLio.Android;
using FenveLio;
using Android.Runtime;
using Xamarin.Essentials;
using AndroidX.Core.App;
using PlattformSpecific;
using LibAuftrag.Datenaktualisierung;
using ObbeNex.Base;

namespace ValtaLix.Droid
{
    [Activity(Label = "ValtaLix", Icon = "@drawable/icon", Theme = "@style/MainTheme",
        MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : MainActivityJobBasedPrgBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These static layout resources must be set before base.OnCreate, which builds the
            // Forms activity from them.
            FormsAppCompatActivity.TabLayoutResource = ValtaLix.Droid.Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = ValtaLix.Droid.Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            CSoundRecording.Init(new CSoundRecording_Android());
            // Init must run before the OnResume and OnNewIntent forwards below, which assume the
            // plugin is set up for this activity.
            CrossNFC.Init(this);

            LoadApplication(new App());
        }

        protected override void OnResume()
        {
            base.OnResume();

            CrossNFC.OnResume();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // NFC tag events reach an already running activity as new intents, so each one is
            // passed on to the plugin.
            CrossNFC.OnNewIntent(intent);
        }

        protected override void OnDestroy()
        {
            // The app stops: its pages keep what they must (App.OnStopApplicationNow).
            (Xamarin.Forms.Application.Current as App)?.OnStopApplicationNow();
            base.OnDestroy();
        }

        public override void UpdateJobs(JobScheduler jobScheduler)
        {
            // Period in minutes from the same config the background service uses, so a value of 60
            // would ask for an hourly job.
            int periodInMinutes = CDatenaktualisierungMFAuftragNetworkConfig.Current.m_AktualisierungZeitspanneInMinuten.m_Value;
            // The service type tells the scheduled job which service to start.
            CJob_DatenaktualisierungHintergrund_FenveLio.UpdateJob(jobScheduler, this, periodInMinutes, typeof(DatenaktualisierungAuftragImHintergrundService));
        }
    }
}
