using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using FenveLio.Android;
using ObbeNex.Base;
using ObbeNex.SoundRecording;
using PelbeRen.SpecialFeatures;
using PlattformSpecific.Android;
using PlattformSpecific.Android.SoundRecording;
using WebServerBase.Datenaktualisierung;
using Xamarin.Forms;

namespace PelbeRen.Droid
{
    /// <summary>
    /// The PelbeRen app's activity: it starts the app with the start data of its intent (hand-over from the order
    /// app, content shared into the app, a reminder's switch-off) and hands the start data of a later intent to the
    /// running app.
    /// </summary>
    [Activity(Label = "MF mobil", Icon = "@drawable/icon", Theme = "@style/MainTheme",
        MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(new[] { Intent.ActionSend }, Categories = new[] { Intent.CategoryDefault }, DataMimeType = "*/*")]
    [IntentFilter(new[] { CActionMFMobil_Android.ACTION }, Categories = new[] { Intent.CategoryDefault })]
    public class MainActivity : AndroidMainActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Recording and the special features are set up before LoadApplication, so the app's pages can use
            // them from the first screen.
            CSoundRecording.Init(new CSoundRecording_Android());
            CSpecialFeatures.Init(new CSpecialFeatures_MFMobil_Android());

            LoadApplication(new App(CStartData.Aus(this, Intent)));
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            CStartApplicationWithData StartData = CStartData.Aus(this, intent);
            if (StartData != null)
                Device.BeginInvokeOnMainThread(() => StartData.BehandleStart(Pages.MainPage.Current));
        }

        protected override void OnDestroy()
        {
            // The app stops: its pages keep what they must (App.OnStopApplicationNow).
            (Xamarin.Forms.Application.Current as App)?.OnStopApplicationNow();
            base.OnDestroy();
        }

        /// <summary>Re-registers the background update job with the configured period in minutes.</summary>
        public override void UpdateJobs(JobScheduler jobScheduler)
        {
            int periodInMinutes = CDatenaktualisierungNetworkConfig.Current.m_AktualisierungZeitspanneInMinuten.m_Value;
            CJob_DatenaktualisierungHintergrund_FenveLio.UpdateJob(jobScheduler, this, periodInMinutes, typeof(DatenaktualisierungMFMobilImHintergrundService));
        }
    }
}
