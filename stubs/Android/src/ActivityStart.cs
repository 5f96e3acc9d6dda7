// Stand-in for Android's activity start (Context.StartActivity) and Android.Content.PM.PackageManager: which apps
// are installed and whether the device is a phone. On the console device one process runs one app: the device
// (FormsHost) or a test says where a started intent goes (m_StartActivity) and which apps are installed (Install);
// a file handed to another app goes to the device's other app (ReceivingApp).
using System;
using System.Collections.Generic;
using Android.Content.PM;

namespace Android.Content
{
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public partial class Context
    {
        /// <summary>Delivers an intent to the activity it names (this app's or another's); null: nothing can start one.</summary>
        public static Action<Intent> m_StartActivity;

        public PackageManager PackageManager => PackageManager.Instance;

        public void StartActivity(Intent intent)
        {
            // A file handed to another app (send or view with a content URI) is read by the device's other app.
            if (ReceivingApp.Take(this, intent))
                return;
            if (m_StartActivity == null)
                throw new ActivityNotFoundException("No activity found to handle " + intent.ToUri(IntentUriType.Scheme));
            m_StartActivity(intent);
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        public const string FeatureTelephony = "android.hardware.telephony";

        internal static readonly PackageManager Instance = new PackageManager();
        static readonly HashSet<string> m_Installiert = new HashSet<string>();

        /// <summary>The app packageName is installed on the device.</summary>
        public static void Install(string packageName)
        {
            lock (m_Installiert)
                m_Installiert.Add(packageName);
        }

        /// <summary>The intent that starts the installed app; null when it is not installed.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            lock (m_Installiert)
                return m_Installiert.Contains(packageName) ? new Intent(Intent.ActionMain).SetPackage(packageName) : null;
        }

        /// <summary>This device is a phone: it has telephony (and so a call log).</summary>
        public bool HasSystemFeature(string name) => name == FeatureTelephony;
    }
}
