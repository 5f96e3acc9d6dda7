/*
 * Computes upcoming appointment reminders. It loads the planner document for the current month,
 * applies the pending local changes, and expands every appointment with a reminder over today and
 * the next TageVoraus days. GetCurrentReminderInformation and GetFrameContentList format the
 * result as text, and each call recomputes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Termine
{
    /// <summary>
    /// Which appointment reminders are due in the coming days (appointments with a reminder, their
    /// reminder time = start minus lead time), for the reminder page and the data state tab.
    /// </summary>
    public class CTerminErinnerungTrace
    {
        public const int TageVoraus = 14;
        public static readonly CTerminErinnerungTrace Current = new CTerminErinnerungTrace();

        /// <summary>(reminder time, appointment) for the next TageVoraus days, earliest first.</summary>
        public List<(DateTime Erinnerung, XmlElementTermin Termin)> GetAnstehendeErinnerungen()
        {
            // The cache is loaded first, and the pending changes are applied to it afterwards, so
            // edits that have not been sent yet are also counted. Both Wait calls block the
            // caller.
            CTerminDoc Doc = new CTerminDoc(null);
            T_Datum Heute = T_Datum.Now;
            Doc.EnsureCache(new CMonatJahr(Heute.Jahr, Heute.Monat), 1).Wait();
            Doc.UpdateTerminDocPendingUpdateData().Wait();
            var Result = new List<(DateTime, XmlElementTermin)>();
            DateTime Jetzt = DateTime.Now;
            foreach (XmlElementTermin t in Doc.GetTermineMitAenderungen().Where(t => t.m_XmlErinnerung.Value))
            {
                T_Datum Tag = new T_Datum(Heute);
                // The bound is inclusive, so the loop covers 15 days: today through today plus 14.
                for (int i = 0; i <= TageVoraus; i++, Tag.Incr())
                {
                    if (!t.IstAmTag(Tag))
                        continue;
                    T_Zeit z = t.GetStartzeit();
                    DateTime Start = new DateTime(Tag.Jahr, Tag.Monat, Tag.Tag, z.Stunde, z.Minute, z.Sekunde);
                    // Example: a start of 10:00 with a lead time of 1800 seconds gives a reminder
                    // at 09:30.
                    DateTime Erinnerung = Start.AddSeconds(-t.m_XmlErinnerungszeit.Value.GetTotalSeconds());
                    // The filter uses the start time, not the reminder time. An appointment later
                    // today is still listed even when its reminder time has already passed.
                    if (Start >= Jetzt)
                        Result.Add((Erinnerung, t));
                }
            }
            // The list is sorted by reminder time, so an appointment with a longer lead time can
            // come before one that starts earlier.
            return Result.OrderBy(x => x.Item1).ToList();
        }

        string GetText()
        {
            var Liste = GetAnstehendeErinnerungen();
            if (Liste.Count == 0)
                return "Keine Terminerinnerungen in den nächsten " + TageVoraus + " Tagen.";
            StringBuilder sb = new StringBuilder();
            foreach (var e in Liste)
                sb.AppendLine(e.Erinnerung.ToString("dd.MM.yyyy HH:mm") + ": " + e.Termin.GetZeilenInfo(99, true));
            // TrimEnd removes the line break that AppendLine leaves after the last entry.
            return sb.ToString().TrimEnd();
        }

        public void GetCurrentReminderInformation(FormattedString Text)
        {
            Text.Spans.Add(new Span { Text = "Terminerinnerungen\n", FontAttributes = FontAttributes.Bold });
            Text.Spans.Add(new Span { Text = GetText() });
        }

        public void GetFrameContentList(PageBaseWithProgress Parent, List<CFrameContent> content)
        {
            content.Add(new CFrameContent_SimpleText(Parent, "Terminerinnerungen", GetText()));
        }
    }
}
