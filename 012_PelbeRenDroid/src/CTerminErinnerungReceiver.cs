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
            int Nr = int.Parse(intent.GetStringExtra("Nr"));
            Intent Ausschalten = new Intent(context, typeof(MainActivity)).SetAction(CStartDaten.ACTION_ERINNERUNG_AUS).PutExtras(intent);
            Notification Info = new NotificationCompat.Builder(context, CHANNEL_ID)
                .SetContentTitle("Terminerinnerung")
                .SetContentText(intent.GetStringExtra("Datum") + " " + intent.GetStringExtra("Zeit") + " " + intent.GetStringExtra("Anlass"))
                .SetSmallIcon(Resource.Drawable.icon_notif)
                .AddAction(0, "Erinnerung ausschalten", PendingIntent.GetActivity(context, Nr, Ausschalten, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable))
                .Build();
            // Ids from 100 on: 1 is the background update's notification.
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Notify(100 + Nr, Info);
        }
    }
}
