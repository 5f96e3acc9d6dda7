using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Provider;
using FenveLio.Android;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Anrufmonitor.XMLElement;
using PelbeRen.SpecialFeatures;
using PelbeRen.Termine.Datenaktualisierung;
using PlattformSpecific.Android;

namespace PelbeRen.Droid
{
    /// <summary>
    /// The app's special features on Android: the background update (base), the reminders' alarms after each
    /// appointment update, the phone's own call list ("Anrufe Handy") read from the call log and the phone's own
    /// calendar read from the calendar provider.
    /// </summary>
    public class CSpecialFeatures_MFMobil_Android : CSpecialFeatures_FenveLio_Android, ISpecialFeatures
    {
        /// <summary>Called for each update step's data state: after the appointments' step the reminders are planned again.</summary>
        public override void UpdateWidgets(IDatenaktualisierungBase Datenaktualisierung)
        {
            Context LastContext = CGlobalContextVerwaltung_Android.GetLastContext();
            if (Datenaktualisierung is CDatenaktualisierung_Termine && LastContext != null)
                CTerminErinnerungAlarm.Planen(LastContext);
        }

        public bool HasAnrufmonitorHandy()
        {
            Context LastContext = CGlobalContextVerwaltung_Android.GetLastContext();
            return LastContext != null && LastContext.PackageManager.HasSystemFeature(PackageManager.FeatureTelephony);
        }

        /// <summary>The call log, newest first, in the app's call list view.</summary>
        public async void ShowAnrufmonitorHandy(PageBaseWithProgress Parent)
        {
            var Doc = new CAnruflisteDoc_Handy();
            using (ICursor Cursor = CGlobalContextVerwaltung_Android.GetLastContext().ContentResolver.Query(CallLog.Calls.ContentUri,
                new[] { CallLog.Calls.Number, CallLog.Calls.CachedName, CallLog.Calls.Date }, null, null, CallLog.Calls.Date + " DESC"))
            {
                while (Cursor.MoveToNext())
                {
                    var Anruf = new XmlElementAnrufItem();
                    Anruf.m_XmlRufnummer.Value = Cursor.GetString(0);
                    Anruf.m_XmlTeilnehmer.Value = Cursor.GetString(1) ?? "";
                    Anruf.m_XmlTimestamp.Value = DateTimeOffset.FromUnixTimeMilliseconds(Cursor.GetLong(2)).UtcDateTime;
                    Doc.m_Anrufe.GetList().Add(Anruf);
                }
            }
            await Parent.StartNewPage(Doc.CreateView(), true);
        }

        /// <summary>The events of the phone's calendar (start in ms since 1970, UTC), earliest first.</summary>
        public List<(DateTime Start, string Text)> GetCalendarFromOSTermine()
        {
            var Termine = new List<(DateTime Start, string Text)>();
            using (ICursor Cursor = CGlobalContextVerwaltung_Android.GetLastContext().ContentResolver.Query(CalendarContract.Events.ContentUri,
                new[] { CalendarContract.Events.InterfaceConsts.Dtstart, CalendarContract.Events.InterfaceConsts.Title }, null, null, CalendarContract.Events.InterfaceConsts.Dtstart + " ASC"))
            {
                while (Cursor.MoveToNext())
                    Termine.Add((DateTimeOffset.FromUnixTimeMilliseconds(Cursor.GetLong(0)).LocalDateTime, Cursor.GetString(1) ?? ""));
            }
            return Termine;
        }
    }
}
