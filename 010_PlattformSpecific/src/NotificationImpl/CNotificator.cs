using System;
using System.Collections.Generic;

namespace PlattformSpecific.NotificationImpl
{
    public enum ToastNotificatorDuration
    {
        Short,
        Long
    }

    /// <summary>
    /// Short notices ("toasts") for the user. This machine has no toast window: a toast is written to the
    /// console, kept in m_Toasts and handed to ToastShown, where a host that shows the screen prints it.
    /// </summary>
    public static class CNotificator
    {
        public static readonly List<(string Text, ToastNotificatorDuration Duration)> m_Toasts = new List<(string, ToastNotificatorDuration)>();
        public static event Action<string, ToastNotificatorDuration> ToastShown;

        public static void DoShowToast(string Text, ToastNotificatorDuration Duration = ToastNotificatorDuration.Short)
        {
            lock (m_Toasts)
                m_Toasts.Add((Text, Duration));
            Console.WriteLine("[Toast] " + Text);
            ToastShown?.Invoke(Text, Duration);
        }
    }
}
