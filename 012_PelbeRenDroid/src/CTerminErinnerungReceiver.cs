using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace PelbeRen.Droid
{
    /// <summary>
    /// An appointment's reminder alarm: posts the notification naming the appointment, with the action that
    /// switches the reminder off (the app's start data CStartData_ErinnerungAusschalten).
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class CTerminErinnerungReceiver : BroadcastReceiver
    {
        const string CHANNEL_ID = "Terminerinnerung";

        public override void OnReceive(Context context, Intent intent)
        {
            Intent Ausschalten = new Intent(context, typeof(MainActivity)).SetAction(CStartData.ACTION_ERINNERUNG_AUS).PutExtras(intent);
            Notification Info = new NotificationCompat.Builder(context, CHANNEL_ID)
                .SetContentTitle("Terminerinnerung")
                .SetContentText(intent.GetStringExtra("Datum") + " " + intent.GetStringExtra("Zeit") + " " + intent.GetStringExtra("Anlass"))
                .SetSmallIcon(Resource.Drawable.icon_notif)
                .AddAction(0, "Erinnerung ausschalten", PendingIntent.GetActivity(context, GetNotificationId(intent), Ausschalten, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable))
                .Build();
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Notify(GetNotificationId(intent), Info);
        }

        /// <summary>
        /// The reminder's notification: one id per appointment (from its GUID, so a reminder planned
        /// again replaces its notification), from 100 on (1 is the background update's).
        /// </summary>
        public static int GetNotificationId(Intent intent)
        {
            int Hash = 0;
            foreach (char c in intent.GetStringExtra("GUID") ?? "")
                Hash = unchecked(Hash * 31 + c);
            return 100 + (Hash & 0x3FFFFFFF);
        }
    }
}
