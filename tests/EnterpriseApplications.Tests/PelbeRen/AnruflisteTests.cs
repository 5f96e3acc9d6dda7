/*
 * Checks the call list update against a CTestServer that answers two requests in turn, first with
 * new calls and then with an error. New calls join the saved list newest first without a
 * duplicate, and the failing request leaves the saved list as it was.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Anrufmonitor.Datenaktualisierung;
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Anrufmonitor.Pages;
using PelbeRen.Anrufmonitor.XMLElement;
using WebServerBase.Datenaktualisierung;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class AnruflisteTests
    {
        /// <summary>
        /// Holds two calls, and the older one repeats the number, name and timestamp of the entry
        /// saved beforehand, so it must not be added twice.
        /// </summary>
        const string Neu = "<AnrListe><AI><RN>089123</RN><TM>Huber</TM><T>2030-01-02T09:00:00.000Z</T></AI><AI><RN>0301</RN><TM>Alt</TM><T>2030-01-01T10:00:00.000Z</T></AI></AnrListe>";

        [Fact]
        public async Task NewCallsAreAddedNewestFirstWithoutDuplicates_ARejectedRequestKeepsTheList()
        {
            var Doc = new CAnruflisteDoc();
            var Alt = new XmlElementAnrufItem();
            Alt.m_XmlRufnummer.Value = "0301";
            Alt.m_XmlTeilnehmer.Value = "Alt";
            Alt.m_XmlTimestamp.Value = new System.DateTime(2030, 1, 1, 10, 0, 0, System.DateTimeKind.Utc);
            Doc.m_Anrufe.GetList().Add(Alt);
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow()));

            string BaseUrl = CTestServer.Start(out HttpListener Listener);
            using (Listener)
            {
                // Answers in order with the call list and then with an envelope holding code 1 and
                // an error message.
                var Server = CTestServer.Antworte(Listener, (200, CTestServer.Envelope(Neu)), (200, CTestServer.Envelope("", 1, "kein Zugriff")));
                var (Status, _) = await CTestServer.Starte(new CDatenaktualisierung_Anrufliste(null), BaseUrl);
                Assert.Equal(T_DatenaktualisierungStatus.Abgeschlossen, Status);
                var (Status2, Meldung2) = await CTestServer.Starte(new CDatenaktualisierung_Anrufliste(null), BaseUrl);
                Assert.Equal(T_DatenaktualisierungStatus.Fehler, Status2);
                Assert.Equal("kein Zugriff", Meldung2);
                var Anfragen = await Server;
                // The first request must go to the call list path and carry a Zeitstempel field.
                Assert.Equal("/xam/XamAnrufe", Anfragen[0].Pfad);
                Assert.True(Anfragen[0].Felder.ContainsKey("Zeitstempel"));
            }

            var Geladen = new CAnruflisteDoc();
            Assert.True(CSuccessResult.Success(Geladen.OnOpenDocumentNow()));
            var Liste = Geladen.m_Anrufe.GetList();
            Assert.Equal(new[] { "Huber", "Alt" }, Liste.Select(a => a.m_XmlTeilnehmer.Value));
            // The first line of the note holds a short date with a two-digit year and the time,
            // and the subscriber and the number follow on lines of their own.
            Assert.Equal("Gesprächsnotiz zu Anruf 02.01.30 um 09:00\nHuber\nRufnummer 089123",
                PageAnruflisteContent.GetErinnerungErstellenText(Liste[0].m_XmlTimestamp, Liste[0].m_XmlTeilnehmer, Liste[0].m_XmlRufnummer));
        }
    }
}
