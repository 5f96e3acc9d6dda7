// Stand-in for Mono.Android's Android.App.AlarmManager and PendingIntent and Android.Content.BroadcastReceiver. The
// alarm manager of this process keeps the set alarms; as the system would when one is due, FireNextAlarm sends the
// earliest one's pending intent now (FormsHost's "alarm"). Sending a pending intent creates its broadcast receiver
// and calls OnReceive, or starts its activity (Context.StartActivity).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum AlarmType
    {
        RtcWakeup = 0,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x04000000,
        UpdateCurrent = 0x08000000,
    }

    public class PendingIntent
    {
        readonly Context m_Context;
        readonly int m_RequestCode;
        readonly Intent m_Intent;
        readonly bool m_Broadcast;

        PendingIntent(Context context, int requestCode, Intent intent, bool broadcast)
        {
            m_Context = context;
            m_RequestCode = requestCode;
            m_Intent = intent;
            m_Broadcast = broadcast;
        }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, true);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, false);

        /// <summary>As Android: the same kind, request code, action and target are one pending intent (extras do not count).</summary>
        public override bool Equals(object obj) => obj is PendingIntent p && p.m_Broadcast == m_Broadcast && p.m_RequestCode == m_RequestCode
            && p.m_Intent.Action == m_Intent.Action && p.m_Intent.Component?.ClassName == m_Intent.Component?.ClassName;

        public override int GetHashCode() => m_RequestCode;

        public void Send()
        {
            if (!m_Broadcast)
            {
                m_Context.StartActivity(m_Intent);
                return;
            }
            var receiver = (BroadcastReceiver)Activator.CreateInstance(m_Intent.Component.m_Class.m_Type);
            receiver.OnReceive(m_Context, m_Intent);
        }
    }

    public class AlarmManager
    {
        internal static readonly AlarmManager Instance = new AlarmManager();
        static readonly List<(long At, PendingIntent Operation)> m_Alarme = new List<(long, PendingIntent)>();

        AlarmManager() { }

        /// <summary>An alarm at triggerAtMillis (ms since 1970, UTC); one with an equal pending intent is replaced.</summary>
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (m_Alarme)
            {
                m_Alarme.RemoveAll(a => a.Operation.Equals(operation));
                m_Alarme.Add((triggerAtMillis, operation));
            }
        }

        public void Cancel(PendingIntent operation)
        {
            lock (m_Alarme)
                m_Alarme.RemoveAll(a => a.Operation.Equals(operation));
        }

        /// <summary>Fires the earliest alarm now (it is removed and its pending intent sent); false when none is set.</summary>
        public static bool FireNextAlarm()
        {
            (long At, PendingIntent Operation) alarm;
            lock (m_Alarme)
            {
                if (m_Alarme.Count == 0)
                    return false;
                alarm = m_Alarme.OrderBy(a => a.At).First();
                m_Alarme.Remove(alarm);
            }
            alarm.Operation.Send();
            return true;
        }
    }
}

namespace Android.Content
{
    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }
}
