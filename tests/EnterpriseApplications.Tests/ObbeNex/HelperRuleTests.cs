/*
 * Checks ObbeNex helper types against fixed expectations: T_Datum calendar arithmetic and parsing,
 * CZeitbereich week ranges, T_Zeit clock arithmetic, CRelPath resolution under the shared AppData
 * folder, and CSVHelper quoting. Only the CRelPath test touches the disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using Xunit;

namespace EnterpriseApplications.Tests.ObbeNex
{
    /// <summary>
    /// Shares the collection fixture that points AppData at one temporary folder, so these tests
    /// run one after another with the other classes that use it.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class HelperRuleTests
    {
        [Fact]
        public void DatumFollowsTheCalendar()
        {
            // Arguments are day, month and year, as the expected text shows, and Incr at a year
            // end rolls all three over together.
            var d = new T_Datum(31, 12, 2025);
            d.Incr();
            Assert.Equal("01.01.2026", d.ToString());
            d = new T_Datum(1, 3, 2024);
            // One day back from the first of March gives the 29th of February because the year is
            // a leap year.
            d.Sub(1);
            Assert.Equal("29.02.2024", d.ToString());
            Assert.Equal(28, T_Datum.GetAnzahlTageMonat(2, 2026));

            d = new T_Datum(15, 3, 2026);
            Assert.Equal("So", d.GetWochentagKurztext());
            // From a Sunday this goes back six days, and on a Monday it leaves the date unchanged.
            d.DecrementUntilMonday();
            Assert.Equal("09.03.2026", d.ToString());
            d.DecrementUntilMonday();
            Assert.Equal("09.03.2026", d.ToString());

            // A later year outranks a smaller day and month, and a later month outranks a smaller
            // day.
            Assert.True(new T_Datum(1, 1, 2026).Compare(new T_Datum(31, 12, 2025)) > 0);
            Assert.True(new T_Datum(2, 2, 2026).Compare(new T_Datum(1, 3, 2026)) < 0);
            Assert.False(new T_Datum(0, 0, 0).IsValid());
        }

        [Fact]
        public void DatumReadsGermanTextAndRejectsImpossibleDays()
        {
            var d = new T_Datum();
            // Single digits are padded to two on output, and a two-digit year 26 is read as 2026.
            Assert.True(d.InitFromString("5.3.2026").bSuccess);
            Assert.Equal("05.03.2026", d.ToString());
            Assert.True(d.InitFromString("1.1.26").bSuccess);
            Assert.Equal(2026, d.Jahr);
            // An impossible day and a plain word both fail, and a failed read keeps the last good
            // value, as the next check shows.
            Assert.False(d.InitFromString("31.02.2026").bSuccess);
            Assert.False(d.InitFromString("morgen").bSuccess);
            Assert.Equal("01.01.2026", d.ToString());
        }

        [Fact]
        public void ZeitbereichLetzteWocheIsMondayToSundayBeforeThisWeek()
        {
            // The result depends on today's date, so the checks are relative: a Monday to the
            // Sunday six days later, ending before now and lying outside DieseWoche.
            CZeitbereich w = CZeitbereich.LetzteWoche();
            Assert.Equal("Mo", w.m_Von.GetWochentagKurztext());
            Assert.Equal("So", w.m_Bis.GetWochentagKurztext());
            var Tag = new T_Datum(w.m_Von);
            Tag.Add(6);
            Assert.Equal(0, Tag.Compare(w.m_Bis));
            Assert.True(w.m_Bis.Compare(T_Datum.Now) < 0);
            Assert.True(w.Enthaelt(w.m_Bis));
            Assert.False(CZeitbereich.DieseWoche().Enthaelt(w.m_Bis));
        }

        [Fact]
        public void ZeitSpanneAndClockArithmetic()
        {
            var Start = new T_Zeit(8, 15, 0);
            var Ende = new T_Zeit(9, 45, 0);
            // 9:45 minus 8:15 is 90 minutes, or 5400 seconds, and the reversed difference keeps a
            // minus sign.
            Assert.Equal("1:30", Ende.Sub(Start).ToString());
            Assert.Equal("-1:30", Start.Sub(Ende).ToString());
            Assert.Equal(5400, Ende.Sub(Start).GetTotalSeconds());
            // The double constructor takes hours, so 1.5 gives the same 1:30.
            Assert.Equal("1:30", new T_ZeitSpanne(1.5).ToString());
            // Adding 20 hours to 9:45 reaches 29:45, which wraps past midnight to 05:45.
            Ende.Add(20.0);
            Assert.Equal("05:45", Ende.ToString());
            Assert.True(Start.Compare(new T_Zeit(8, 15, 1)) < 0);
        }

        [Fact]
        public void RelPathKeepsFilesRelativeToTheirStorageFolder()
        {
            // The file must exist under AppData so that its full path can be mapped back to the
            // folder it lies in.
            MFFSDirectory Sub = MFFSFileSystem.Current.AppData.CreateSubdirectory("Bilder");
            File.WriteAllText(Path.Combine(Sub.FullName, "x.jpg"), "x");

            var p = new CRelPath("P", "T");
            p.InitFromFullPath(Path.Combine(Sub.FullName, "x.jpg"));
            // The relative name is expected with a forward slash, while GetFullname returns the
            // path as Path.Combine built it.
            Assert.Equal("Bilder/x.jpg", p.GetRelName());
            Assert.Equal(Path.Combine(Sub.FullName, "x.jpg"), p.GetFullname());

            var q = new CRelPath("P", "T");
            q.InitRelPath_AppData("Bilder", "x.jpg");
            Assert.True(q.IsEqual(p));
            // A path outside AppData is kept as given and no longer matches the AppData file.
            q.InitFromFullGlobalPath("/elsewhere/x.jpg");
            Assert.False(q.IsEqual(p));
            Assert.Equal("/elsewhere/x.jpg", q.GetFullname());
        }

        [Fact]
        public void CsvLineQuotesOnlyWhereNeededAndParsesBack()
        {
            var Csv = new CSVHelper();
            var Werte = new List<string> { "a", "b,c", "say \"hi\"", "" };
            // Only the comma field is quoted, the inner quotes are escaped with backslashes, and
            // the empty last field leaves just a trailing comma.
            string Line = Csv.ConvertToString(Werte, s => s);
            Assert.Equal("a,\"b,c\",\"say \\\"hi\\\"\",", Line);
            Assert.True(Csv.ConvertFromString(Line, out IList<string> Back, (string s, out string v) => { v = s; return true; }));
            // Only three values come back, so the empty trailing field is not returned.
            Assert.Equal(new[] { "a", "b,c", "say \"hi\"" }, Back);
            Assert.False(Csv.ConvertFromString("a,b\\", out Back, (string s, out string v) => { v = s; return true; }));
        }

    }
}
