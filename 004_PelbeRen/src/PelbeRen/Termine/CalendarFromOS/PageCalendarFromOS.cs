// Device stand-in: stands in for the phone's own calendar (the OS calendar provider the app
// reads on a device). Here the "device calendar" is an iCalendar file whose path the
// environment variable PELBEREN_OS_CALENDAR names; its events are listed read-only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.CalendarFromOS
{
    public static class CCalendarFromOSAccess
    {
        public const string EnvVar = "PELBEREN_OS_CALENDAR";

        static string GetPfad()
        {
            return Environment.GetEnvironmentVariable(EnvVar);
        }

        public static bool HasCalendarFromOSAccess()
        {
            string Pfad = GetPfad();
            return !string.IsNullOrEmpty(Pfad) && File.Exists(Pfad);
        }

        public static string GetName()
        {
            return "Kalender des Geräts";
        }

        /// <summary>The events (start, summary) of the calendar file, earliest first.</summary>
        public static List<(DateTime Start, string Text)> LeseTermine()
        {
            var Result = new List<(DateTime, string)>();
            if (!HasCalendarFromOSAccess())
                return Result;
            DateTime? Start = null;
            string Text = "";
            foreach (string Zeile in File.ReadAllLines(GetPfad()))
            {
                if (Zeile.StartsWith("BEGIN:VEVENT")) { Start = null; Text = ""; }
                else if (Zeile.StartsWith("DTSTART"))
                {
                    string Wert = Zeile.Substring(Zeile.IndexOf(':') + 1).TrimEnd('Z');
                    if (DateTime.TryParseExact(Wert, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                        Start = d;
                }
                else if (Zeile.StartsWith("SUMMARY:")) Text = Zeile.Substring(8);
                else if (Zeile.StartsWith("END:VEVENT") && Start.HasValue) Result.Add((Start.Value, Text));
            }
            return Result.OrderBy(x => x.Item1).ToList();
        }
    }

    /// <summary>The device calendar's events, read-only.</summary>
    public class PageCalendarFromOS : PageBaseWithProgress
    {
        List<(DateTime Start, string Text)> m_Termine = new List<(DateTime, string)>();

        public override string GetPageTitle()
        {
            return CCalendarFromOSAccess.GetName();
        }

        protected override void LadeDaten_CanBlock()
        {
            m_Termine = CCalendarFromOSAccess.LeseTermine();
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            StackLayout s = new StackLayout();
            foreach (var t in m_Termine)
                s.Children.Add(CCommon.CreateTextLabel(t.Start.ToString("dd.MM.yyyy HH:mm") + " " + t.Text));
            if (m_Termine.Count == 0)
                s.Children.Add(CCommon.CreateTextLabel("Keine Termine im Kalender des Geräts."));
            Parent.Children.Add(new ScrollView { Content = s });
        }
    }
}
