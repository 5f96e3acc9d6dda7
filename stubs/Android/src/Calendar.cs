// Stand-in for Android's calendar provider (Android.Provider.CalendarContract.Events, read through the content resolver
// as an Android.Database.ICursor). This device's calendar keeps its events in memory; the device (FormsHost's
// --calendar) or a test puts them in (AddEvent).
using System;
using System.Collections.Generic;

namespace Android.Provider
{
    public static class CalendarContract
    {
        public static class Events
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.calendar/events");

            public static class InterfaceConsts
            {
                public const string Dtstart = "dtstart";
                public const string Title = "title";
            }

            internal static readonly List<Dictionary<string, object>> m_Termine = new List<Dictionary<string, object>>();

            /// <summary>An event that starts at start (local time) with the title.</summary>
            public static void AddEvent(DateTime start, string title)
            {
                lock (m_Termine)
                    m_Termine.Add(new Dictionary<string, object>
                    {
                        [InterfaceConsts.Dtstart] = new DateTimeOffset(start).ToUnixTimeMilliseconds(), [InterfaceConsts.Title] = title,
                    });
            }
        }
    }
}
