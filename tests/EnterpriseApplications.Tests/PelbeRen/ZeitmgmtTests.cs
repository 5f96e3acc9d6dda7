/*
 * Runs the hourly time-sheet entry end to end. Stammdaten saves one user and one site and deletes
 * the sheet file. NeueEingabe builds an entry page with a fixed date, start hour, productive hours
 * and a half-hour break. The first test saves through the page, reopens the document to check what
 * was stored, and uploads it to an HttpListener on a free loopback port. The second test checks
 * the messages from the times tab and from saving. Each test calls Stammdaten first, so the names
 * chosen in the tabs are stored as IDs 7 and 3.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.Datenaktualisierung;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using WebServerBase.Zugangsdaten;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    /// <summary>
    /// Putting these tests in the ObbeNexAppData collection means xUnit never runs them at the same
    /// time as other tests in it. They all write the same app data files and the global
    /// CZugangsdaten.Current.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class ZeitmgmtTests
    {
        /// <summary>The entry page with its tabs built, as the app shows it.</summary>
        class Eingabe : CStdZettelView_CreateNew
        {
            /// <summary>
            /// AddContent is called in the constructor so that NeueEingabe can reach the tabs right
            /// after it creates the page.
            /// </summary>
            public Eingabe(CStdZettelDoc Doc) : base(Doc) { AddContent(false, new StackLayout()); }
            /// <summary>
            /// Makes the protected save path callable, so tests can await its CSuccessResult,
            /// including the refusal messages.
            /// </summary>
            public Task<CSuccessResult> Speichern() => OnUpdateData();
        }

        /// <summary>
        /// One user named "Huber Max (M)" with ID 7 and one site with matchcode 4711 and ID 3. The
        /// tabs select them by name and matchcode.
        /// </summary>
        static void Stammdaten()
        {
            var Nutzer = new CNutzerDoc();
            Nutzer.m_Daten.GetList().Add(new XMLElementNutzer { m_XmlName = { Value = "Huber Max (M)" }, m_XmlID = { Value = 7 } });
            Nutzer.OnSaveDocumentNow(Nutzer.m_Filename);
            var Bst = new CBaustellenDoc();
            Bst.m_Daten.GetList().Add(new XmlElementBaustellenItem { m_XmlID = { Value = 3 }, m_XmlMatchcode = { Value = "4711" } });
            Bst.OnSaveDocumentNow(Bst.m_Filename);
            // The sheet file is deleted so that each test starts with no saved sheets.
            File.Delete(new CStdZettelDoc().GetFile().FullName);
            CSeriennummernHelper.Current.Update().Wait();
        }

        /// <summary>
        /// For example, NeueEingabe(7, 8) gives 1.12.2026 from 7:00 with 8 productive hours and a
        /// 0.5 hour break. The cast to int drops any fraction of StartStunde.
        /// </summary>
        static Eingabe NeueEingabe(double StartStunde, double Produktiv)
        {
            var Doc = new CStdZettelDoc();
            // Saved sheets are loaded first, so the overlap check in StdZettel_Fehlerfaelle can
            // see the sheet saved just before.
            if (Doc.GetFile().Exists)
                Doc.OnOpenDocumentNow();
            var View = new Eingabe(Doc);
            View.m_TabZeiten.m_StartDatum = new T_Datum(1, 12, 2026);
            View.m_TabZeiten.m_StartZeit = new T_Zeit((int)StartStunde, 0, 0);
            View.m_TabZeiten.m_Produktiv = Produktiv;
            View.m_TabZeiten.m_Pause = 0.5;
            View.m_TabMitarbeiter.SetInitialeSelection(new[] { "Huber Max (M)" });
            View.m_TabBaustelle.SetInitialeSelection(new[] { "4711" });
            return View;
        }

        [Fact]
        public async Task StdZettel_GeprueftGespeichert_AlsAusstehendGesendet()
        {
            Stammdaten();
            var View = NeueEingabe(7, 8);
            Assert.True(CSuccessResult.Success(await View.Speichern()));

            // A fresh document reads back what the page wrote to the file.
            var Doc = new CStdZettelDoc();
            Assert.True(CSuccessResult.Success(Doc.OnOpenDocumentNow()));
            var Item = Assert.Single(Doc.m_Data.GetList());
            // 8 productive hours plus the 0.5 hour break give the stored span of 8.5.
            Assert.Equal(8.5, Item.m_XmlZeitspanne.Value);
            Assert.Equal(new List<int> { 7 }, Item.m_XmlMitarbeiterIDArray.GetList());
            Assert.Equal(3, Item.m_XmlBaustellenID.Value);
            // The new sheet counts as unsent until an upload is accepted.
            Assert.Equal(1, Doc.GetCountNotSync());

            // Upload to a loopback server that accepts the sheet.
            var l = new TcpListener(IPAddress.Loopback, 0);
            // The OS picks a free port for port 0. The port is released again so that HttpListener
            // can take it.
            l.Start();
            string Url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
            l.Stop();
            using (var Listener = new HttpListener())
            {
                Listener.Prefixes.Add(Url);
                Listener.Start();
                // Serves a single request and sends a fixed reply. It returns the request path and
                // body so the test can check what was sent.
                var Server = Task.Run(async () =>
                {
                    var c = await Listener.GetContextAsync();
                    string Body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    byte[] b = Encoding.UTF8.GetBytes("<WebServerData Version=\"1\"><Status>0</Status><R><S>1</S></R></WebServerData>");
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                    return c.Request.Url.AbsolutePath + " " + Body;
                });
                CZugangsdaten.Current.m_Url1 = Url;
                var Upload = new CDatenaktualisierung_StdZettelUpdateAtServer(null);
                // DoBkAction runs on this thread while the server task handles the request.
                Upload.DoBkAction(out var Status, out string Meldung);
                Assert.True(Status == global::WebServerBase.Datenaktualisierung.T_DatenaktualisierungStatus.Abgeschlossen, Meldung);
                string Anfrage = await Server;
                Assert.Contains("/xam/XamStdZettelUpdateAtServer", Anfrage);
                Assert.Contains("<HasNewData>1</HasNewData>", Anfrage);
                // After the accepted upload, the reopened file has no unsent sheets.
                Assert.True(CSuccessResult.Success(Doc.OnOpenDocumentNow()));
                Assert.Equal(0, Doc.GetCountNotSync());
            }
        }

        [Fact]
        public async Task StdZettel_Fehlerfaelle()
        {
            Stammdaten();
            // The times tab's own checks.
            var View = NeueEingabe(23, 2);
            // Starting at 23:00 with 2 productive hours and a 0.5 hour break runs past midnight,
            // so the check reports a start later than the end.
            Assert.Equal("Startzeit größer Endezeit", View.m_TabZeiten.CheckData());
            View.m_TabZeiten.m_StartZeit = new T_Zeit(7, 0, 0);
            View.m_TabZeiten.m_DavonRegie = 3;
            // 3 hours of Regie are more than the 2 productive hours.
            Assert.Equal("\"Davon\" größer Produktiv", View.m_TabZeiten.CheckData());
            View.m_TabZeiten.m_Produktiv = View.m_TabZeiten.m_Pause = View.m_TabZeiten.m_DavonRegie = 0;
            // With productive hours, break and Regie all at 0, the check refuses an empty sheet.
            Assert.Equal("Produktiv+Pause", View.m_TabZeiten.CheckData());

            // No staff, no site, and an overlap with a saved sheet are refused.
            View = NeueEingabe(7, 8);
            View.m_TabMitarbeiter.SetInitialeSelection(new string[0]);
            Assert.Equal("Bitte Mitarbeiter wählen.", CSuccessResult.GetFehlermeldung(await View.Speichern()));
            View = NeueEingabe(7, 8);
            View.m_TabBaustelle.SetInitialeSelection(new string[0]);
            Assert.Equal("Bitte Baustelle wählen.", CSuccessResult.GetFehlermeldung(await View.Speichern()));
            Assert.True(CSuccessResult.Success(await NeueEingabe(7, 8).Speichern()));
            // The saved sheet covers 1.12.2026 from 7:00 for 8.5 hours. A sheet starting at 12:00
            // falls inside that time, so saving is refused with a message that starts with that
            // date.
            Assert.StartsWith("Überschneidung mit 01.12.2026", CSuccessResult.GetFehlermeldung(await NeueEingabe(12, 2).Speichern()));
        }
    }
}
