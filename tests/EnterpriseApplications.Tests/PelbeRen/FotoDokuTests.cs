/*
 * Tests for photo documentation. Entries are saved through the list view, with their photo and
 * sound files written to app data. The update step then uploads them to a local HttpListener that
 * answers each request from a scripted list. The tests check the order of the requests, how an
 * entry's parts are split into chunks, the sync status and server error stored back in each entry,
 * and that a removed photo file is only deleted when the entry is saved. Another test checks which
 * targets the target choice offers under given access rights.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObbeNex.Base;
using ObbeNex.Controls;
using PelbeRen.FotoDoku.Datenaktualisierung;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.Pages;
using PelbeRen.FotoDoku.XmlElement;
using SkiaSharp;
using WebServerBase.Datenaktualisierung;
using WebServerBase.XMLElement;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    /// <summary>A loopback server that answers each request with the next (status, body) and records path and post fields.</summary>
    static class CTestServer
    {
        /// <summary>
        /// Finds a free port by binding a TcpListener to port 0 and reading the port it was given.
        /// It then releases that port and starts an HttpListener on it. The caller owns the
        /// returned listener and disposes it.
        /// </summary>
        public static string Start(out HttpListener Listener)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string BaseUrl = "http://127.0.0.1:" + Port;
            Listener = new HttpListener();
            Listener.Prefixes.Add(BaseUrl + "/");
            Listener.Start();
            return BaseUrl;
        }

        /// <summary>
        /// Serves one request for each given answer, in order, and collects each request's path and
        /// form fields. The task completes only after as many requests as answers have arrived.
        /// </summary>
        public static async Task<List<(string Pfad, Dictionary<string, string> Felder)>> Antworte(HttpListener Listener, params (int Status, string Body)[] Antworten)
        {
            var Anfragen = new List<(string, Dictionary<string, string>)>();
            foreach (var Antwort in Antworten)
            {
                HttpListenerContext c = await Listener.GetContextAsync();
                string Body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var Felder = new Dictionary<string, string>();
                // Reads multipart/form-data parts. The regex takes the field name from name="…",
                // skips the rest of that line and any further header lines up to the blank line,
                // then takes the value lazily up to the CRLF before the next "--" boundary.
                // Singleline lets a value span several lines. If a name repeats, the last value is
                // kept.
                foreach (Match m in Regex.Matches(Body, "name=\"?(\\w+)\"?[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n(.*?)\\r\\n--", RegexOptions.Singleline))
                    Felder[m.Groups[1].Value] = m.Groups[2].Value;
                Anfragen.Add((c.Request.Url.AbsolutePath, Felder));
                byte[] b = Encoding.UTF8.GetBytes(Antwort.Body);
                c.Response.StatusCode = Antwort.Status;
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
            return Anfragen;
        }

        /// <summary>
        /// Wraps content in the server's answer envelope. By default the status is 0 and the error
        /// is empty. For example, Envelope("", 1, "Speicher voll") gives a status 1 answer whose
        /// error text the rejection test later expects in the entry.
        /// </summary>
        public static string Envelope(string Inhalt = "", int Status = 0, string Fehler = "")
        {
            return "<WebServerData Version=\"1\"><Status>" + Status + "</Status><Fehler>" + Fehler + "</Fehler>" + Inhalt + "</WebServerData>";
        }

        /// <summary>Runs one update step against BaseUrl as the update assistant would.</summary>
        public static async Task<(T_DatenaktualisierungStatus Status, string Meldung)> Starte(CDatenaktualisierungBase Schritt, string BaseUrl)
        {
            // Points the step at the test server. DoBkAction runs on a pool thread through
            // Task.Run, so the step and the listener task can run together. Status starts at
            // WarteAufStart and is replaced by the out value of DoBkAction.
            Schritt.SetUrlData("Test", BaseUrl, "");
            T_DatenaktualisierungStatus Status = T_DatenaktualisierungStatus.WarteAufStart;
            string Meldung = null;
            await Task.Run(() => Schritt.DoBkAction(out Status, out Meldung));
            return (Status, Meldung);
        }
    }

    [Collection("ObbeNexAppData")]
    public class FotoDokuTests
    {
        /// <summary>The list view as shown, without a screen.</summary>
        class CMainView : CFotoDokuMainView
        {
            /// <summary>
            /// Adding an empty tab list builds the view without header tabs, so it can be used
            /// without a page.
            /// </summary>
            public CMainView(CFotoDokuDoc Doc) : base(Doc) { AddTabs(new List<CTabHeaderCtrlItem>()); }
        }

        /// <summary>The target choice as shown, without a screen.</summary>
        class CZielAuswahl : PageFotoDokuZielAuswahl
        {
            public CZielAuswahl() : base(null) { }

            /// <summary>
            /// Loads the target data, lets the page build its content into a new StackLayout, and
            /// returns the items of the only ListView in it as the targets shown.
            /// </summary>
            public IEnumerable<string> Ziele()
            {
                LadeDaten_CanBlock();
                var Stk = new StackLayout();
                AddContent(false, Stk);
                return (IEnumerable<string>)Stk.Children.OfType<ListView>().Single().ItemsSource;
            }
        }

        /// <summary>With main access to projects the targets are the project documents on the device; maintenance still comes from its name list.</summary>
        [Fact]
        public void TargetsOfATypeWithMainAccessAreItsDocumentsOnTheDevice()
        {
            // The rights grant document access and main access to projects. Maintenance has no
            // entry. The finally block clears the rights, so other tests start without them.
            new XmlElementZugangsrecht(CZugangsrecht.Current).ReadFrom(1, XElement.Parse("<ZR><HD>1</HD><Dokument><ZugangAusserKontakte>1</ZugangAusserKontakte></Dokument><Projekte><Main>1</Main></Projekte></ZR>"));
            try
            {
                // Empties the project folder and writes one project file, so the only project
                // target expected is "P2026-014".
                var Projekte = global::PelbeRen.Dokument.Base.CDocumentTyp_PRJ.This.CreateDoc().GetDocumentFolder();
                foreach (var f in Projekte.Files)
                    f.DeleteIfExists();
                File.WriteAllText(Projekte.CreateFile("P2026-014.PRJ").FullName, "<Dokument/>");
                // Deletes the name list file of CDocument_FilenameList_REP, so it adds no targets.
                // The saved MFW list with "W-7" then gives "Wartung: W-7".
                new CDocument_FilenameList_REP().GetFile().DeleteIfExists();
                var Wartungen = new CDocument_FilenameList_MFW();
                Wartungen.m_XmlDateiliste.GetList().Add(new XmlElement_Dateiliste_Item { m_XmlFName = { Value = "W-7" } });
                Assert.True(CSuccessResult.Success(Wartungen.OnSaveDocumentNow()));
                Assert.Equal(new[] { "Projekt: P2026-014", "Wartung: W-7" }, new CZielAuswahl().Ziele());
            }
            finally
            {
                CZugangsrecht.Current.Clear();
            }
        }

        /// <summary>
        /// Builds one entry part with text. When Datei is given, it writes Inhalt to that file
        /// under SubDir in app data. The file is linked as a sound recording when SubDir is
        /// "Sound", and as a photo otherwise.
        /// </summary>
        static XmlElement_FotoDoku_SingleItem Teil(string Text, string SubDir = null, string Datei = null, byte[] Inhalt = null)
        {
            var Teil = new XmlElement_FotoDoku_SingleItem();
            Teil.m_XmlSingleText.Value = Text;
            if (Datei != null)
            {
                var RelPath = new CRelPath("X", "XT");
                RelPath.InitRelPath_AppData(SubDir, Datei);
                File.WriteAllBytes(RelPath.GetFullname(), Inhalt);
                (SubDir == "Sound" ? Teil.m_XmlRelAppDataSoundRecordFile : Teil.m_XmlRelAppDataFotoLink).CopyFrom(RelPath);
            }
            return Teil;
        }

        /// <summary>
        /// Encodes a green 40x20 bitmap as PNG, so the upload can be checked against the exact
        /// bytes in base64.
        /// </summary>
        static byte[] Png()
        {
            using (var Bitmap = new SKBitmap(40, 20))
            {
                Bitmap.Erase(SKColors.Green);
                using (var Image = SKImage.FromBitmap(Bitmap))
                using (var Data = Image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return Data.ToArray();
                }
            }
        }

        /// <summary>Saves through the list view: a documentation for project P-1 (text, photo, text, sound, text).</summary>
        static async Task<(CFotoDokuDoc Doc, byte[] Foto)> Speichere(params XmlElement_FotoDokuItem[] Weitere)
        {
            // Deletes the saved documentation file first, so each test starts with an empty
            // document.
            var Doc = new CFotoDokuDoc();
            Doc.GetFile().DeleteIfExists();
            var View = new CMainView(Doc);
            byte[] Foto = Png();
            var Item = new XmlElement_FotoDokuItem();
            Item.m_XmlZielInfo.m_XmlTyp.Value = "Projekt";
            Item.m_XmlZielInfo.m_XmlName.Value = "P-1";
            // The five parts are text, photo, text, sound, text. This order produces the chunk
            // split checked in the upload test.
            Item.m_XmlSingleItemArray.GetList().AddRange(new[] { Teil("T1"), Teil("Bild", "Fotos", "a.png", Foto), Teil("T2"), Teil("", "Sound", "r.m4a", new byte[] { 1, 2, 3 }), Teil("T3") });
            Assert.True(CSuccessResult.Success(await View.UpdateItem(null, Item)));
            foreach (var w in Weitere)
                Assert.True(CSuccessResult.Success(await View.UpdateItem(null, w)));
            return (Doc, Foto);
        }

        [Fact]
        public async Task SavedDocumentationIsUploadedInChunksOfOneMediaFile_SentAndUnassignedOnesAreNotSent()
        {
            // An entry with StatusSync 1 is expected to be skipped by the upload. The entry
            // without a target is expected to end the step with an error.
            var Gesendet = new XmlElement_FotoDokuItem();
            Gesendet.m_XmlZielInfo.m_XmlName.Value = "P-2";
            Gesendet.m_XmlSingleItemArray.GetList().Add(Teil("schon gesendet"));
            Gesendet.m_XmlStatusSync.Value = 1;
            var OhneZiel = new XmlElement_FotoDokuItem();
            OhneZiel.m_XmlSingleItemArray.GetList().Add(Teil("ohne Ziel"));
            var (Doc, Foto) = await Speichere(Gesendet, OhneZiel);

            string BaseUrl = CTestServer.Start(out HttpListener Listener);
            using (Listener)
            {
                // Five scripted answers, all with status 0: create returns ID 42, then come three
                // chunk answers and the done answer.
                var Server = CTestServer.Antworte(Listener, (200, CTestServer.Envelope("<ID>42</ID>")), (200, CTestServer.Envelope()), (200, CTestServer.Envelope()), (200, CTestServer.Envelope()), (200, CTestServer.Envelope()));
                var (Status, Meldung) = await CTestServer.Starte(new CDatenaktualisierung_FotoDoku(null), BaseUrl);
                var Anfragen = await Server;

                // The step ends in Fehler because the entry without a target could not be sent,
                // even though P-1 was uploaded completely.
                Assert.Equal(T_DatenaktualisierungStatus.Fehler, Status);
                Assert.EndsWith("Kunde/Projekt/etc. nicht zugeordnet.", Meldung);
                // The expected sequence is one create, three adds and one done. The entry with
                // StatusSync 1 causes no request.
                Assert.Equal(new[] { "XamFotoDokuCreate", "XamFotoDokuAdd", "XamFotoDokuAdd", "XamFotoDokuAdd", "XamFotoDokuDone" }, Anfragen.Select(a => a.Pfad.Replace("/xam/", "")));
                Assert.Contains("P-1", Anfragen[0].Felder["Ziel"]);
                // Every request after create carries the ID 42 from the create answer.
                Assert.All(Anfragen.Skip(1), a => Assert.Equal("42", a.Felder["ID"]));
                var Abschnitte = Anfragen.Skip(1).Take(3).Select(a => XElement.Parse(a.Felder["Data"]).Elements("SIT").ToList()).ToList();
                // The five parts are split into chunks of 2, 2 and 1. Each chunk closes after a
                // media part, and the trailing text T3 is sent alone.
                Assert.Equal(new[] { 2, 2, 1 }, Abschnitte.Select(a => a.Count));
                Assert.Equal(new[] { "T1", "Bild" }, Abschnitte[0].Select(s => (string)s.Element("T")));
                // The photo is sent in element F as the base64 of the exact file bytes.
                Assert.Equal(Convert.ToBase64String(Foto), (string)Abschnitte[0][1].Element("F"));
                // The sound bytes 1, 2, 3 encode to base64 "AQID", and ST carries the file
                // extension m4a.
                Assert.Equal("AQID", (string)Abschnitte[1][1].Element("S"));
                Assert.Equal("m4a", (string)Abschnitte[1][1].Element("ST"));
                Assert.Equal("T3", (string)Abschnitte[2][0].Element("T"));
            }

            var Geladen = new CFotoDokuDoc();
            Assert.True(CSuccessResult.Success(Geladen.OnOpenDocumentNow()));
            var Liste = Geladen.m_FotoDoku.GetList();
            // After reloading from disk the entries are in reverse order of adding: the unassigned
            // entry with status 2 and its error, the entry that was already sent, and P-1, now at
            // status 1 with all five parts kept.
            Assert.Equal(new uint[] { 2, 1, 1 }, Liste.Select(i => i.m_XmlStatusSync.Value));
            Assert.Equal("Kunde/Projekt/etc. nicht zugeordnet.", Liste[0].m_XmlSyncFehlermeldung.Value);
            Assert.Equal(5, Liste[2].m_XmlSingleItemArray.GetList().Count);
            // Only the entry with status 2 still counts as not synced.
            Assert.Equal(1, Geladen.GetCountNotSync());
        }

        /// <summary>A photo taken out of an entry on its edit page stays on the device until the entry is saved.</summary>
        [Fact]
        public async Task RemovedPhotoStaysUntilTheEntryIsSaved()
        {
            var (Doc, _) = await Speichere();
            var Edit = new CFotoDokuItemView_Bearbeiten(new CMainView(Doc), Doc.m_FotoDoku.GetList().Single());
            var Bild = Doc.m_FotoDoku.GetList().Single().m_XmlSingleItemArray.GetList().Single(t => t.HasFoto);
            // Removing the photo part on the edit page leaves the file on disk.
            Edit.OnRemoveNow(Bild);
            Assert.True(File.Exists(Bild.m_ImageFilename));

            // Saving the entry deletes the photo file and keeps four of the five parts.
            Assert.True(CSuccessResult.Success(await Edit.SaveItem()));
            Assert.False(File.Exists(Bild.m_ImageFilename));
            Assert.Equal(4, Doc.m_FotoDoku.GetList().Single().m_XmlSingleItemArray.GetList().Count);
        }

        [Fact]
        public async Task RejectedChunkStopsTheUploadBeforeDone_AndTheEntryKeepsTheServerError()
        {
            await Speichere();
            string BaseUrl = CTestServer.Start(out HttpListener Listener);
            using (Listener)
            {
                // Only two answers are scripted: create returns ID 7, and the first chunk gets
                // status 1 with "Speicher voll". The count of 2 shows that no further chunk and no
                // done request followed the rejection.
                var Server = CTestServer.Antworte(Listener, (200, CTestServer.Envelope("<ID>7</ID>")), (200, CTestServer.Envelope("", 1, "Speicher voll")));
                var (Status, Meldung) = await CTestServer.Starte(new CDatenaktualisierung_FotoDoku(null), BaseUrl);
                Assert.Equal(2, (await Server).Count);
                Assert.Equal(T_DatenaktualisierungStatus.Fehler, Status);
            }
            var Geladen = new CFotoDokuDoc();
            Assert.True(CSuccessResult.Success(Geladen.OnOpenDocumentNow()));
            var Item = Geladen.m_FotoDoku.GetList().Single();
            // The entry goes to status 2 and stores "AddFotoDoku fehlgeschlagen" followed by a
            // newline and the server's error text.
            Assert.Equal(2u, Item.m_XmlStatusSync.Value);
            Assert.Equal("AddFotoDoku fehlgeschlagen\nSpeicher voll", Item.m_XmlSyncFehlermeldung.Value);
        }
    }
}
