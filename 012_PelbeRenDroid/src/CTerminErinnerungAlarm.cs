using System;
using Android.App;
using Android.Content;
using PelbeRen.Termine;
using PelbeRen.Termine.Base;

namespace PelbeRen.Droid
{
    /// <summary>
    /// The reminders due in the coming days (CTerminErinnerungTrace) as alarms: one per reminder, at its reminder
    /// time; when it goes off, CTerminErinnerungReceiver posts the notification. Alarms of reminders no longer
    /// due are cancelled.
    /// </summary>
    public static class CTerminErinnerungAlarm
    {
        static int m_AnzahlGeplant;

        public static void Planen(Context _Context)
        {
            var AlarmManager = (AlarmManager)_Context.GetSystemService(Context.AlarmService);
            int Nr = 0;
            foreach (var Erinnerung in CTerminErinnerungTrace.Current.GetAnstehendeErinnerungen())
            {
                var Item = new CErinnerungsItem(Erinnerung.Termin);
                Intent Alarm = new Intent(_Context, typeof(CTerminErinnerungReceiver))
                    .PutExtra("Datum", Item.m_XmlDatum.Value.ToString())
                    .PutExtra("Zeit", Item.m_XmlZeit.Value.ToString())
                    .PutExtra("GUID", Item.m_XmlGuid.Value)
                    .PutExtra("Anlass", Item.m_XmlAnlass.Value)
                    .PutExtra("Beteiligte", Item.m_XmlBeteiligte.Value);
                AlarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, new DateTimeOffset(Erinnerung.Erinnerung).ToUnixTimeMilliseconds(),
                    PendingIntent.GetBroadcast(_Context, Nr++, Alarm, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
            }
            for (int i = Nr; i < m_AnzahlGeplant; i++)
                AlarmManager.Cancel(PendingIntent.GetBroadcast(_Context, i, new Intent(_Context, typeof(CTerminErinnerungReceiver)), PendingIntentFlags.Immutable));
            m_AnzahlGeplant = Nr;
        }
    }
}
