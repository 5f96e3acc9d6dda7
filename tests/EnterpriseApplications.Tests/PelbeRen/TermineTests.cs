/*
 * Tests for appointments, with rights set by name on the current access info. They cover creating,
 * moving and deleting an appointment through the document and its tabs; refusal for missing rights
 * and invalid times; the rules for internal participants; and server sync. For the sync, a local
 * HttpListener answers the upload of pending changes and then a download of all appointments.
 * Tests that count pending changes first delete the file that holds them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.Datenaktualisierung;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.Pages;
using PelbeRen.Termine.XMLElement;
using PelbeRen.ZeitmgmtBase.DocView;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class TermineTests
    {
        /// <summary>
        /// Sets one boolean right of the appointment access info on the current rights, by its
        /// name, for example "Neuanlage".
        /// </summary>
        static void Recht(string Name, bool bWert)
        {
            var Z = CZugangsrecht.Current;
            new CZugangsInformationTupel_Bool(Z, Z.ZugangsInformation_Termine, new CInternalExternalName(Name, Name), false).m_Value = bWert;
        }

        /// <summary>
        /// Builds an appointment that starts at Stunde:00 on Tag and ends at Ende.
        /// </summary>
        static XmlElementTermin Termin(T_Datum Tag, int Stunde, T_Zeit Ende, string Text)
        {
            var t = new XmlElementTermin();
            t.m_XmlZeitstempel.Value = CZeitstempelHelper.GetFromDateTime(Tag, new T_Zeit(Stunde, 0, 0));
            t.m_XmlEnde.Value = Ende;
            t.m_XmlAnlass.Value = Text;
            return t;
        }

        /// <summary>
        /// Builds the list for a single day and returns the formatted text of each entry.
        /// </summary>
        static string[] Liste(CTerminDoc Doc, T_Datum Tag)
        {
            var l = new CTerminListe();
            Doc.BuildTerminDataListe(null, l, Tag, Tag, false).Wait();
            return l.Select(e => e.m_FormattedText.ToString()).ToArray();
        }

        /// <summary>
        /// Depth-first search for the first element of type T, checking the element itself before
        /// its logical children.
        /// </summary>
        static T Finde<T>(Element e) where T : Element
        {
            if (e is T Treffer)
                return Treffer;
            return e.LogicalChildren.Select(Finde<T>).FirstOrDefault(x => x != null);
        }

        [Fact]
        public async Task AppointmentIsCreatedMovedKeepingItsDurationUpToMidnightAndDeleted()
        {
            // Deletes the pending changes file, so at the end the count of unsynced changes is 3:
            // create, move and delete.
            new CTerminUpdateAtServerDoc().GetFile().DeleteIfExists();
            Recht("Neuanlage", true); Recht("Aendern", true); Recht("Loeschen", true);
            var Tag = new T_Datum(5, 3, 2033);
            string Kopf = Tag.GetWochentagKurztext() + " " + Tag;
            var Doc = new CTerminDoc(null);
            var Neu = Termin(Tag, 9, new T_Zeit(10, 30, 0), "Baubesprechung");
            Assert.True(CSuccessResult.Success(await Doc.OnNewItemMain(null, Neu, false)));
            // Creating the appointment assigns it a GUID.
            Assert.NotEmpty(Neu.m_XmlGuid.Value);
            // A day lists a header made of the weekday short text and the date, followed by each
            // appointment as start-end and its text.
            Assert.Equal(new[] { Kopf, "09:00-10:30 Baubesprechung" }, Liste(Doc, Tag));

            // Moved to 23:00 with the picker: 1:30 would run past midnight, so the end is 23:59:59.
            var Tab = new CTabHeaderCtrlItem_TerminVerschieben(new CTerminView_TerminVerschieben(Doc, Neu), Neu);
            Finde<TimePicker>(Tab.m_Content).Time = new TimeSpan(23, 0, 0);
            var Verschoben = new XmlElementTermin();
            Verschoben.CopyFrom(Neu);
            Assert.True(Tab.HasData(out _));
            // Writes the new start into the copy and caps the end. The 1:30 duration from 23:00
            // would pass midnight, so the end becomes 23:59:59.
            Tab.OnUpdateData(null, Verschoben);
            var Ende = Verschoben.m_XmlEnde.Value;
            Assert.Equal((23, 59, 59), (Ende.Stunde, Ende.Minute, Ende.Sekunde));
            // Passing both the old and the new item replaces the appointment. Passing null as the
            // new item, two lines below, deletes it.
            Assert.True(CSuccessResult.Success(await Doc.OnNewItemMain(Neu, Verschoben, false)));
            Assert.Equal(new[] { Kopf, "23:00-23:59 Baubesprechung" }, Liste(Doc, Tag));

            Assert.True(CSuccessResult.Success(await Doc.OnNewItemMain(Verschoben, null, false)));
            // An empty day shows only "Keine Termine", without a date header.
            Assert.Equal(new[] { "Keine Termine" }, Liste(Doc, Tag));
            Assert.Equal(3, Doc.GetCountNotSync());
        }

        [Fact]
        public async Task MissingRightsAndInvalidTimesAreRefused()
        {
            var Doc = new CTerminDoc(null);
            // The start is 14:00 and the end is 13:00. The same appointment is later loaded into
            // the main tab to check the time validation.
            var t = Termin(new T_Datum(6, 3, 2033), 14, new T_Zeit(13, 0, 0), "Abnahme");
            Recht("Neuanlage", false);
            // A null old item means creating, which needs the right "Neuanlage".
            Assert.Equal("Kein Zugangsrecht für die Neuanlage von Terminen", (await Doc.OnNewItemMain(null, t, false)).Fehlermeldung);
            Recht("Aendern", false); Recht("Loeschen", false);
            // Passing both items means changing, which needs the right "Aendern".
            Assert.False(CSuccessResult.Success(await Doc.OnNewItemMain(t, t, false)));
            Assert.Equal("Kein Zugangsrecht für das Löschen von Terminen", (await Doc.OnNewItemMain(t, null, false)).Fehlermeldung);
            // Switching off one's own reminder needs no right.
            Assert.True(CSuccessResult.Success(await Doc.OnNewItemMain(t, XmlElementTermin.MakeCopyOhneErinnerung(t), true)));

            var Main = new CTabHeaderCtrlItem_TerminMain(new PageBaseWithProgress());
            Main.InitFrom(null, t);
            // The main tab reports a start after the end as invalid input.
            Assert.False(Main.HasData(out string Fehler));
            Assert.Equal("Ungültige Eingabe: Start>Ende", Fehler);
            // After the times are fixed, a repeating appointment whose series starts after it ends
            // gives that message from CheckData.
            t.m_XmlEnde.Value = new T_Zeit(15, 0, 0);
            t.m_XmlTerminWiederholen.Value = true;
            t.m_XmlDatumStart.Value = new T_Datum(1, 4, 2033);
            t.m_XmlDatumEnde.Value = new T_Datum(1, 3, 2033);
            Main.InitFrom(null, t);
            Assert.Equal("Wiederholung Start>Wiederholung Ende", Main.CheckData());
        }

        [Fact]
        public void ParticipantsNeedTheRightForNoneOrForOtherUsers()
        {
            // Saves two users, so the participant tab can load them.
            var Nutzer = new CNutzerDoc();
            foreach (string Name in new[] { "Huber Max (M)", "Meier Anna (A)" })
                Nutzer.m_Daten.GetList().Add(new XMLElementNutzer { m_XmlName = { Value = Name } });
            Nutzer.OnSaveDocumentNow(Nutzer.m_Filename);
            var Z = CZugangsrecht.Current;
            // Sets "Huber Max (M)" as the current user, which the "ich" rule checks against.
            new CZugangsInformationTupel_String(Z, Z.ZugangsInformation_BearbeiterInfos, new CInternalExternalName("Nutzer", "Nutzer")).m_Value = "Huber Max (M)";
            var Tab = new CTabHeaderCtrlItem_TerminInternBeteiligt(new PageBaseWithProgress());
            Tab.InitDataBk();
            // Sets the two rights, loads an appointment with the given participants into the tab,
            // and returns "ok" or the tab's error.
            string Pruefe(bool bOhneZuordnung, bool bAndererNutzer, params string[] Namen)
            {
                Recht("OhneZuordnung", bOhneZuordnung);
                Recht("AndererNutzer", bAndererNutzer);
                var t = new XmlElementTermin();
                foreach (string Name in Namen)
                    t.m_XmlNutzerArray.GetList().Add(new XMLElementNutzer { m_XmlName = { Value = Name } });
                Tab.InitFrom(null, t);
                return Tab.HasData(out string Fehler) ? "ok" : Fehler;
            }
            // Without the right for appointments with no participants, an empty list is refused
            // even when the right for other users is granted.
            Assert.Equal("Zugangsrecht nur für Termine mit mindestens einem intern Beteiligten", Pruefe(false, true));
            // With the right for no participants, an empty list is accepted even without the right
            // for other users.
            Assert.Equal("ok", Pruefe(true, false));
            // Without the right for other users, the current user must be among the participants.
            Assert.Equal("Zugangsrecht nur für Termine wenn \"ich\" beteiligt", Pruefe(false, false, "Meier Anna (A)"));
            Assert.Equal("ok", Pruefe(false, false, "Meier Anna (A)", "Huber Max (M)"));
            var Neu = new XmlElementTermin();
            Tab.OnUpdateData(null, Neu);
            // The participants written back are joined with ", " in the order they were given.
            Assert.Equal("Huber Max (M), Meier Anna (A)", Neu.GetNutzerText());
        }

        /// <summary>
        /// Exposes the protected DoAktualisierung, so the step runs synchronously in the test.
        /// </summary>
        class Upload : CDatenaktualisierung_TerminUpdateAtServer
        {
            public Upload() : base(null) { }
            public CSuccessResult Run() => DoAktualisierung();
        }

        class Download : CDatenaktualisierung_Termine
        {
            public Download() : base(null) { }
            public CSuccessResult Run() => DoAktualisierung();
        }

        [Fact]
        public async Task UploadKeepsRefusedAndWarnedChanges_DownloadReplacesTheAppointments()
        {
            // Starts with no pending file, then creates three appointments, which gives three
            // pending changes.
            new CTerminUpdateAtServerDoc().GetFile().DeleteIfExists();
            Recht("Neuanlage", true);
            var Doc = new CTerminDoc(null);
            foreach (string Text in new[] { "A", "B", "C" })
                await Doc.OnNewItemMain(null, Termin(new T_Datum(7, 3, 2033), 8, new T_Zeit(9, 0, 0), Text), false);

            // Finds a free port the same way CTestServer.Start does, and stores the URL in the
            // global access data that the steps read.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            CZugangsdaten.Current.m_Url1 = "http://127.0.0.1:" + Port;
            using (var Listener = new HttpListener())
            {
                Listener.Prefixes.Add(CZugangsdaten.Current.m_Url1 + "/");
                Listener.Start();
                var Pfade = new List<string>();
                var Server = Task.Run(async () =>
                {
                    // There are four scripted answers. The first change is refused with "Termin
                    // gesperrt", the second is accepted with a warning, and the third is accepted.
                    // The fourth answers the download with one appointment, x1, on 8 March 2033.
                    foreach (string R in new[] { "<R><S>0</S><F>Termin gesperrt</F></R>", "<R><S>1</S><W>Überschneidung</W></R>", "<R><S>1</S></R>",
                        "<FileInfo><SrcIsOlder>1</SrcIsOlder></FileInfo><TRML><IT><G>x1</G><Z>2033-03-08T09:00:00.000Z</Z><E>12:00:00</E><A>Vom Server</A></IT></TRML>" })
                    {
                        var c = await Listener.GetContextAsync();
                        // Records the path together with whether the request body carries
                        // <HasNewData>1</HasNewData>.
                        Pfade.Add(c.Request.Url.AbsolutePath + ":" + new StreamReader(c.Request.InputStream).ReadToEnd().Contains("<HasNewData>1</HasNewData>"));
                        byte[] b = Encoding.UTF8.GetBytes("<WebServerData Version=\"1\"><Status>0</Status><Fehler/>" + R + "</WebServerData>");
                        c.Response.OutputStream.Write(b, 0, b.Length);
                        c.Response.Close();
                    }
                });
                // The upload reports that one change was refused by the server.
                Assert.Equal("1 Terminänderung(en) vom Server abgelehnt", new Upload().Run().Fehlermeldung);
                Assert.True(CSuccessResult.Success(new Download().Run()));
                await Server;
                // The expected requests are three uploads that carry new data, then one download
                // that does not.
                Assert.Equal(Enumerable.Repeat("/xam/XamTerminUpdateAtServer:True", 3).Append("/xam/XamTermine:False"), Pfade);
                await Doc.UpdateTerminDocPendingUpdateData();
                var Rest = Doc.PendingUpdateData.ToList();
                // The refused change and the warned change stay pending with their messages; the
                // accepted change is gone.
                Assert.Equal(new[] { "Termin gesperrt", "" }, Rest.Select(i => i.m_XmlFehlermeldungSyncServer.Value));
                Assert.Equal(new[] { "", "Überschneidung" }, Rest.Select(i => i.m_XmlWarnungSyncServer.Value));
                // Both stay for the user to delete or ignore; they are not sent again.
                Assert.Equal("keine Änderungen", new Upload().Run().SuccessMeldung);
                var Geladen = new CTerminDoc(null);
                await Geladen.EnsureCache(new CMonatJahr(2033, 3), 1);
                // The download replaced the three local appointments of March 2033 with the single
                // appointment from the server.
                Assert.Equal("Vom Server", Geladen.m_XmlData.GetList().Single().m_XmlAnlass.Value);
            }
        }
    }
}
