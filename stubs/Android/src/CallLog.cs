// Stand-in for Android's call log (Android.Provider.CallLog.Calls, read through the content resolver as an
// Android.Database.ICursor). This device's phone keeps the calls in memory; a call comes in when the device
// (FormsHost's "call") or a test says so (SimulateCall). The content resolver's query here also serves the
// calendar's events (CalendarContract.Events, Calendar.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Provider
{
    public static class CallLog
    {
        public static class Calls
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://call_log/calls");
            public const string Number = "number";
            public const string CachedName = "name";
            public const string Date = "date";

            internal static readonly List<Dictionary<string, object>> m_Anrufe = new List<Dictionary<string, object>>();

            /// <summary>A call from number (the caller's name from the contacts, or null) comes in now.</summary>
            public static void SimulateCall(string number, string name)
            {
                lock (m_Anrufe)
                    m_Anrufe.Add(new Dictionary<string, object>
                    {
                        [Number] = number, [CachedName] = name,
                        [Date] = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                    });
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToNext();
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
    }

    /// <summary>Rows of named columns, read front to back.</summary>
    internal class CListCursor : ICursor
    {
        readonly string[] m_Spalten;
        readonly List<Dictionary<string, object>> m_Zeilen;
        int m_Pos = -1;

        public CListCursor(string[] spalten, List<Dictionary<string, object>> zeilen)
        {
            m_Spalten = spalten;
            m_Zeilen = zeilen;
        }

        public bool MoveToNext() => ++m_Pos < m_Zeilen.Count;
        public string GetString(int columnIndex) => m_Zeilen[m_Pos][m_Spalten[columnIndex]]?.ToString();
        public long GetLong(int columnIndex) => Convert.ToInt64(m_Zeilen[m_Pos][m_Spalten[columnIndex]]);
        public void Dispose() { }
    }
}

namespace Android.Content
{
    public partial class ContentResolver
    {
        /// <summary>
        /// The call log or the calendar's events (projection: the columns; sortOrder "COLUMN ASC" or "COLUMN DESC" on a
        /// number column such as the date); null for any other URI, as for a provider that is not there.
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            List<Dictionary<string, object>> quelle = uri.ToString() == Android.Provider.CallLog.Calls.ContentUri.ToString() ? Android.Provider.CallLog.Calls.m_Anrufe
                : uri.ToString() == Android.Provider.CalendarContract.Events.ContentUri.ToString() ? Android.Provider.CalendarContract.Events.m_Termine : null;
            if (quelle == null)
                return null;
            List<Dictionary<string, object>> zeilen;
            lock (quelle)
                zeilen = quelle.ToList();
            if (sortOrder != null)
            {
                string[] sortierung = sortOrder.Split(' ');
                zeilen = zeilen.OrderBy(z => (long)z[sortierung[0]]).ToList();
                if (sortierung.Length > 1 && sortierung[1] == "DESC")
                    zeilen.Reverse();
            }
            return new Android.Database.CListCursor(projection, zeilen);
        }

        /// <summary>Opens the content of a file: URI (a file another app shares); other schemes are not served here.</summary>
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri.Scheme != "file")
                throw new System.IO.FileNotFoundException("No content provider: " + uri);
            return System.IO.File.OpenRead(uri.Path);
        }
    }
}
