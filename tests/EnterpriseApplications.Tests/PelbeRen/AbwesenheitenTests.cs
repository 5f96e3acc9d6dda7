/*
 * Tests the absences overview page against month files written into the shared AppData folder.
 * Schreibe saves one month document per call, and Ueberblick loads them as the page does and reads
 * the page's private results by reflection. The tests check sums per person, type and year, the
 * detail filter behind a table cell, and the error kept when a month file is not XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Tabelle;
using PelbeRen.Abwesenheiten.Base;
using PelbeRen.Abwesenheiten.DocView;
using PelbeRen.Abwesenheiten.Pages;
using PelbeRen.Abwesenheiten.XMLElement;
using PelbeRen.Termine.Base;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class AbwesenheitenTests
    {
        class Ueberblick : UeberblickAbwesenheitenPage
        {
            public Ueberblick() : base(new CAbwesenheitenDoc()) { }
            public void Laden() => LadeDaten_CanBlock();
            /// <summary>
            /// Fields are looked up on the base page type because reflection on the derived type
            /// does not return a base class's private fields. A renamed field makes GetField return
            /// null, and this call then throws.
            /// </summary>
            public T Feld<T>(string Name) => (T)typeof(UeberblickAbwesenheitenPage).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        static void Schreibe(int Jahr, int Monat, params (string Person, int Typ, double Tage, DateTime Datum)[] Eintraege)
        {
            var Doc = new CAbwesenheitenMonatDoc(new CMonatJahr(Jahr, Monat));
            foreach (var e in Eintraege)
            {
                var Item = new XmlElementAbwesenheit();
                Item.m_XmlName.Value = e.Person;
                Item.m_XmlTyp.Value = e.Typ;
                Item.m_XmlTag.Value = e.Tage;
                Item.m_XmlDatum.Value = new T_Datum(e.Datum);
                Doc.m_XmlData.GetList().Add(Item);
            }
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow()));
        }

        static DateTime Montag(int Jahr)
        {
            // Returns the first Monday of March, so the test knows which of the following days
            // fall on a weekend.
            var d = new DateTime(Jahr, 3, 1);
            while (d.DayOfWeek != DayOfWeek.Monday) d = d.AddDays(1);
            return d;
        }

        [Fact]
        public void OverviewSumsDaysPerPersonTypeAndYear_SkipsWeekends_AndAFilterKeepsItsEntries()
        {
            // Clears earlier month files from the shared folder so that only the three years
            // written below are summed.
            foreach (var f in Directory.GetFiles(MFFSFileSystem.Current.AppData.CreateSubdirectory(CAbwesenheitenMonatDoc.BasePath).FullName)) File.Delete(f);
            int J = DateTime.Now.Year;
            DateTime Mo = Montag(J);
            // Type 1 gets a full day on Monday, half a day on Tuesday and a day on Saturday, and
            // type 2 gets a day on Wednesday. The expected current-year sum of 1.5 shows that the
            // Saturday is not counted.
            Schreibe(J, 3, ("Huber", 1, 1, Mo), ("Huber", 1, 0.5, Mo.AddDays(1)), ("Huber", 1, 1, Mo.AddDays(5)), ("Huber", 2, 1, Mo.AddDays(2)));
            Schreibe(J - 1, 3, ("Huber", 1, 1, Montag(J - 1)));
            Schreibe(J + 1, 3, ("Alt", 1, 2, Montag(J + 1)));

            var Page = new Ueberblick();
            Page.Laden();
            var Daten = Page.Feld<SortedDictionary<string, CAbwesenheitUeberblickDataJePerson>>("m_DataJePerson");
            Assert.Equal(new[] { "Alt", "Huber" }, Daten.Keys);
            CTabelle T = Daten["Huber"].m_Tabelle;
            // Reads one table row by taking the same row index from every column.
            string Zeile(int Row) => string.Join("|", T.ConvertAll(Spalte => Spalte.m_Zeilen[Row].m_Text));
            // Each person gets a column for every year present in any file, including a year in
            // which that person has no entry.
            Assert.Equal($"Huber|{J - 1}|{J}|{J + 1}", Zeile(0));
            Assert.Equal(string.Format("Urlaub|{0:0.00}|{1:0.00}|{2:0.00}", 1.0, 1.5, 0.0), Zeile(1));
            Assert.Equal(string.Format("Krank|{0:0.00}|{1:0.00}|{2:0.00}", 0.0, 1.0, 0.0), Zeile(2));

            // The filter text confirms that this is the type 1, current-year cell, and it keeps
            // the two weekday entries behind that sum.
            var Filter = Page.Feld<Dictionary<CTabelleItem, CDetailFilter>>("m_TapItemData")[T.GetItem(1, 2)];
            Assert.Equal(2, Filter.m_Daten.Count);
            Assert.Equal("Huber Urlaub " + J, Filter.GetFilterAlsText(" "));
        }

        [Fact]
        public void AMonthFileThatCannotBeReadReplacesTheOverviewWithItsError()
        {
            var Doc = new CAbwesenheitenMonatDoc(new CMonatJahr(DateTime.Now.Year, 7));
            // Writes non-XML text in place of a month file.
            File.WriteAllText(Doc.GetFile(Doc.m_Filename).FullName, "kein XML");
            try
            {
                var Page = new Ueberblick();
                Page.Laden();
                Assert.False(CSuccessResult.Success(Page.Feld<CSuccessResult>("m_FehlermeldungLaden")));
            }
            finally
            {
                // Removed in finally so that the broken file cannot disturb other tests sharing
                // the folder.
                Doc.GetFile(Doc.m_Filename).DeleteIfExists();
            }
        }
    }
}
