/*
 * Tests for the construction-site planner. The first test saves a holiday file and a month file,
 * loads them through the planner document, and checks the day-by-day list and the background
 * colours of the month grid. The second test passes a bulk server answer into month files, counts
 * the jobs that land in each file, and checks which answers are rejected. Both tests are in the
 * "ObbeNexAppData" collection, so xUnit runs them one after another with the other tests that save
 * files there.
 */
using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using PelbeRen.BstPlaner.Base;
using PelbeRen.BstPlaner.Datenaktualisierung;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.WebServerDataXml;
using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class BstPlanerTests
    {
        /// <summary>
        /// Builds a planner job on Datum that lasts two hours from the full hour Stunde. For
        /// example, Stunde 7 gives the list text "07:00-09:00 Rep. A". Stunde + 2 is not wrapped,
        /// so the tests only pass hours where the end stays within the day.
        /// </summary>
        static XmlElementBstPlaner Job(T_Datum Datum, int Stunde, string Reparatur)
        {
            var Job = new XmlElementBstPlaner();
            Job.m_XmlDatum.Value = Datum;
            Job.m_XmlZeitVon.Value = new T_Zeit(Stunde, 0, 0);
            Job.m_XmlZeitBis.Value = new T_Zeit(Stunde + 2, 0, 0);
            Job.m_XmlReparatur.Value = Reparatur;
            return Job;
        }

        /// <summary>
        /// Exposes the protected m_GridCtrl, so the test can read the date and colour of each cell
        /// after UpdateMonthGridCtrl.
        /// </summary>
        class Grid : CBstPlanerMonthGridCtrl
        {
            public Grid(CBstPlanerView View, T_Datum Datum) : base(View, Datum) { }
            public CMonthGridBaseCtrlBase GridCtrl => m_GridCtrl;
        }

        [Fact]
        public void MonthIsListedDayByDayWithHolidaysAndTheHolidayFileMarksTheMonthGrid()
        {
            // The holiday on 4 March is saved before the planner document is built, so the list
            // and the grid can find it on disk.
            var Feiertage = new CFeiertagDoc();
            var Feiertag = new XmlElementFeiertag();
            Feiertag.m_XmlTag.Value = 4;
            Feiertag.m_XmlMonat.Value = 3;
            Feiertag.m_XmlBezeichnung.Value = "Testfeiertag";
            Feiertag.m_XmlFeiertagTyp.Value = CFeiertagInfo.FEIERTAGTYP_FEIERTAG;
            Feiertage.m_XmlData.GetList().Add(Feiertag);
            Assert.True(CSuccessResult.Success(Feiertage.OnSaveDocumentNow()));

            var Monat = new CBstPlanerMonatDoc(new CMonatJahr(2031, 3));
            // The jobs are added out of order. The expected list shows job A at 07:00 before job B
            // at 10:00 on 4 March, so the list is expected to sort by start time within a day.
            Monat.m_XmlData.GetList().AddRange(new[] { Job(new T_Datum(4, 3, 2031), 10, "B"), Job(new T_Datum(6, 3, 2031), 8, "C"), Job(new T_Datum(4, 3, 2031), 7, "A") });
            Assert.True(CSuccessResult.Success(Monat.OnSaveDocumentNow()));

            var Doc = new CBstPlanerDoc(null);
            // Loads the March 2031 month into the document's cache before the list is built. Both
            // async calls are waited on synchronously.
            Doc.EnsureCache(new CMonatJahr(2031, 3), 1, true).Wait();
            var Liste = new List<CBstPlanerListEntryBase>();
            Doc.BuildBstPlanerDataListe(null, Liste, new T_Datum(4, 3, 2031), new T_Datum(6, 3, 2031), true).Wait();
            // Each day starts with its date header, then the holiday name if there is one, then
            // its jobs. 5 March has no jobs and shows "Keine Planung".
            Assert.Equal(new[] { "04.03.2031", "Testfeiertag", "07:00-09:00 Rep. A", "10:00-12:00 Rep. B", "05.03.2031", "Keine Planung", "06.03.2031", "08:00-10:00 Rep. C" },
                Liste.Select(e => e.ToString()));

            var G = new Grid(new CBstPlanerView(Doc), new T_Datum(1, 3, 2031));
            G.UpdateMonthGridCtrl();
            var Farben = new Dictionary<int, Color>();
            // Walks every row and column of the grid and keeps only cells that map to a day of the
            // shown month (bZusatz is false). It records each day's background colour, so the
            // count of 31 proves that every March day appears exactly once.
            for (int iLn = 1; iLn <= CMonthGridBaseCtrlBase.AnzahlWochen; iLn++)
                for (int iCl = 0; iCl < 7; iCl++)
                    if (G.GridCtrl.GetDateFromGrid(iLn, iCl, out T_Datum Datum, out bool bZusatz) && !bZusatz)
                        Farben[Datum.Tag] = G.GridCtrl.m_Tabelle.GetItem(iLn, iCl).m_BGColor;
            Assert.Equal(31, Farben.Count);
            // The test expects day 1, the date the grid was opened on, in CColors.m_MFBlau, the
            // holiday on day 4 in a red shade, and the unplanned day 5 transparent.
            Assert.Equal(CColors.m_MFBlau, Farben[1]);
            Assert.Equal(Color.FromRgb(240, 120, 120), Farben[4]);
            Assert.Equal(Color.Transparent, Farben[5]);
        }

        [Fact]
        public void BulkAnswerIsSplitIntoTheRequestedMonthFiles_OtherMonthsAndDataAreRejected()
        {
            // The download task and its data object point at each other, and OnDataLoaded_Bulk
            // reads the jobs from Task.m_Data.
            var Task = new CDownloadTaskWebServer_DateiContent();
            var Daten = new CWebServerDataXml_BstPlaner(Task);
            Task.m_Data = Daten;
            Daten.m_XmlBstPlanerDoc.GetList().AddRange(new[] { Job(new T_Datum(2, 4, 2032), 7, "A"), Job(new T_Datum(30, 4, 2032), 7, "B"), Job(new T_Datum(1, 5, 2032), 7, "C") });

            var Bulk = new CSupportBulkDownload_BstPlaner();
            // The requested names cover April to June 2032. The jobs on 2 and 30 April go to
            // April's file, the job on 1 May goes to May's file, and June's file is saved empty,
            // which gives the counts 2, 1 and 0.
            Assert.True(CSuccessResult.Success(Bulk.OnDataLoaded_Bulk(Task, new List<string> { "Planer_2032_04", "Planer_2032_05", "Planer_2032_06" })));
            // Opens the saved month file for 2032 and returns its job count. A failed open fails
            // the test.
            int Anzahl(int Monat)
            {
                var Doc = new CBstPlanerMonatDoc(new CMonatJahr(2032, Monat));
                Assert.True(CSuccessResult.Success(Doc.OnOpenDocumentNow()));
                return Doc.m_XmlData.GetList().Count;
            }
            Assert.Equal(new[] { 2, 1, 0 }, new[] { Anzahl(4), Anzahl(5), Anzahl(6) });

            // With only April requested, the job on 1 May lies outside the requested months, so
            // the call is expected to fail.
            Assert.False(CSuccessResult.Success(Bulk.OnDataLoaded_Bulk(Task, new List<string> { "Planer_2032_04" })));
            // A plain CWebServerDataXml in place of the planner data is also expected to fail.
            Task.m_Data = new CWebServerDataXml(Task);
            Assert.False(CSuccessResult.Success(Bulk.OnDataLoaded_Bulk(Task, new List<string> { "Planer_2032_04" })));
        }
    }
}
