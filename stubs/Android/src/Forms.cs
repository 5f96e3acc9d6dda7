// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, which sets up the Forms platform services
// (here FormsPlatform's), and the Forms activity, which shows the loaded Application and hands the
// activity's lifecycle on to it: SendStart on the first start, SendSleep on pause, SendResume on coming back.
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle) => FormsPlatform.PlatformServices.Init();
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>Layout resources of the tab bar and the toolbar (set before OnCreate).</summary>
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application m_Application;
        bool m_Started, m_Paused;

        protected void LoadApplication(Application application) => m_Application = application;

        protected override void OnStart()
        {
            base.OnStart();
            if (!m_Started)
                m_Application?.SendStart();
            m_Started = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_Paused = true;
            m_Application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (m_Paused)
                m_Application?.SendResume();
            m_Paused = false;
        }
    }
}
