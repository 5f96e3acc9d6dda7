// Stand-in for AndroidX's NotificationManagerCompat: whether the user lets the app post notifications (the
// notification permission, or the app's notifications switched off in the settings). It is device state the
// host switches (FormsHost's "notifications on|off"); on when the device starts.
using Android.Content;

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat
    {
        static readonly NotificationManagerCompat m_Instance = new NotificationManagerCompat();

        NotificationManagerCompat() { }

        /// <summary>The device's setting: true while the app may post notifications.</summary>
        public static bool NotificationsEnabled { get; set; } = true;

        public static NotificationManagerCompat From(Context context) => m_Instance;

        public bool AreNotificationsEnabled() => NotificationsEnabled;
    }
}
