using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.SpecialFeatures;
using Xamarin.Forms;

namespace PelbeRen.CalendarFromOS
{
    /// <summary>
    /// The phone's own calendar, read through the platform (the Android head registers the reader
    /// with CSpecialFeatures); without one it is not offered.
    /// </summary>
    public static class CCalendarFromOSAccess
    {
        public static bool HasCalendarFromOSAccess()
        {
            return CSpecialFeatures.HasCalendarFromOS();
        }

        public static string GetName()
        {
            return "Kalender des Geräts";
        }

        /// <summary>The events (start, title) of the device's calendar, earliest first.</summary>
        public static List<(DateTime Start, string Text)> LeseTermine()
        {
            return CSpecialFeatures.GetCalendarFromOSTermine();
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
