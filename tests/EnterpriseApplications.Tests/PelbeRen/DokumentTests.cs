/*
 * Checks a paragraph list in two ways: the document date is taken from the header paragraphs, and
 * the positions collected under a heading stop at the next heading of the same level.
 */
using System.Linq;
using ObbeNex.Base;
using PelbeRen.Dokument.XMLElement;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    public class DokumentTests
    {
        /// <summary>
        /// Appends a paragraph of type Typ to Doc. Text is used as both its text and its position
        /// number, so results can be compared by text.
        /// </summary>
        static XmlElementAbsatzItem Absatz(XmlElementAbsaetze Doc, int Typ, string Text, bool bKopf = false)
        {
            var a = new XmlElementAbsatzItem();
            a.m_XmlTyp.Value = Typ;
            a.m_XmlText.Value = Text;
            a.m_XmlKopf.Value = bKopf;
            a.m_XmlPosition.m_XmlPosNr.Value = Text;
            Doc.m_XmlAbsaetze.GetList().Add(a);
            return a;
        }

        [Fact]
        public void PositionsUnderAHeadingEndAtTheNextHeadingOfTheSameLevel_AndTheDateComesFromTheHeader()
        {
            var Doc = new XmlElementAbsaetze();
            // An empty list has no date, so its year is 0.
            Assert.Equal(0, Doc.GetDokDatum().Jahr);
            Absatz(Doc, 0, "Angebot 31.02.2021", true);
            Absatz(Doc, 0, "Stand 03.11.2021", true);
            var Titel = Absatz(Doc, 330, "Dach");
            var Abschnitt1 = Absatz(Doc, 101, "Abschnitt 1");
            Absatz(Doc, 102, "1.1");
            Absatz(Doc, 102, "1.2");
            Absatz(Doc, 101, "Abschnitt 2");
            var Pos21 = Absatz(Doc, 102, "2.1");

            // Of the two header paragraphs, the test expects the date of the second. The first
            // holds 31.02, which is not a real date.
            Assert.Equal("03.11.2021", Doc.GetDokDatum().ToString());
            Assert.Equal(new[] { "1.1", "1.2" }, Doc.GetAllePositionenZuPositon(Abschnitt1, out string T1).Select(a => a.m_XmlText.Value));
            Assert.Equal("Abschnitt 1", T1);
            // Under the type 330 title the test expects 3 entries. These are the three type 102
            // positions from both sections; the type 101 headings are not counted.
            Assert.Equal(3, Doc.GetAllePositionenZuPositon(Titel, out _).Count);
            // A plain position returns only itself, and its title is "Position " followed by its
            // number.
            Assert.Equal(new[] { Pos21 }, Doc.GetAllePositionenZuPositon(Pos21, out string T3));
            Assert.Equal("Position 2.1", T3);
        }
    }
}
