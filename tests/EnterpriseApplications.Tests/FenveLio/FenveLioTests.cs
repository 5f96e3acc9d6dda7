/*
 * Tests the FenveLio weather page against a one-shot local HttpListener, and tests how update
 * steps are counted by their network setting. Antworte waits for exactly one request, records its
 * path and body, and answers with the given XML. Each load starts Antworte first and awaits it
 * only after the page has loaded, so the listener is already waiting when the request comes.
 * CPageWetter fixes the position and exposes the page's load and its results. CDirekt supplies
 * four local steps whose network types drive GetCount.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EnterpriseApplications.Tests.ObbeNex;
using FenveLio.Datenaktualisierung;
using FenveLio.Wetter;
using global::ObbeNex.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;
using Xamarin.Essentials;
using Xunit;

namespace EnterpriseApplications.Tests.FenveLio
{
    /// <summary>
    /// Runs in the ObbeNexAppData collection, whose tests share the app data and the
    /// CZugangsdaten.Current settings changed here.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class FenveLioTests
    {
        /// <summary>
        /// The collection fixture is received but not kept.
        /// </summary>
        public FenveLioTests(ObbeNexAppData AppData) { }

        /// <summary>The weather page with a fixed position; loads on the calling thread.</summary>
        class CPageWetter : PageWetter
        {
            /// <summary>
            /// A fixed position, so the request's Lat and Lon fields can be checked against 48.14
            /// and 11.58.
            /// </summary>
            protected override Location GetLocationNow(ref string Fehlermeldung) => new Location(48.14, 11.58);
            /// <summary>
            /// LadeDaten_CanBlock blocks the calling thread until loading ends, which is why the
            /// test runs it inside Task.Run.
            /// </summary>
            public void Laden() => LadeDaten_CanBlock();
            public List<WetterItem> Items => m_WetterItems;
            public List<CSuccessResult> Fehler => m_ErrorResultArray;
        }

        /// <summary>
        /// Serves one request only. A second load needs another call to Antworte. The result is the
        /// request path, a newline, then the body.
        /// </summary>
        static async Task<string> Antworte(HttpListener Listener, string Xml)
        {
            HttpListenerContext c = await Listener.GetContextAsync();
            // The body is read completely before the answer is written. The answer is UTF-8, so
            // "München" and "°C" arrive unchanged.
            string Anfrage = c.Request.Url.AbsolutePath + "\n" + new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
            byte[] b = Encoding.UTF8.GetBytes(Xml);
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.Close();
            return Anfrage;
        }

        /// <summary>The value of one multipart post field.</summary>
        static string Feld(string Body, string Name)
        {
            // The pattern matches the field name with optional quotes, the rest of that header
            // line, any further header lines, then the blank line. It captures the shortest text
            // up to the next CRLF followed by "--". If no field matches, Groups[1].Value is "".
            return Regex.Match(Body, "name=\"?" + Name + "\"?[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n(.*?)\\r\\n--", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public async Task Wetter_RequestCarriesPosition_AnswerBecomesItems_ServerErrorIsShownPerUrl()
        {
            // Port 0 lets the system pick a free loopback port. The TcpListener is stopped again
            // so the HttpListener can take the same port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            string Url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (var Listener = new HttpListener())
            {
                Listener.Prefixes.Add(Url + "/");
                Listener.Start();
                CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
                CZugangsdaten.Current.m_Url1 = Url;
                // An empty second URL produces the "URL 2: nicht angegeben" error asserted at the
                // end.
                CZugangsdaten.Current.m_Url2 = "";

                // Two days of weather and one icon entry. The first day uses icon index 0, and the
                // second day asks for index 5.
                var Server = Antworte(Listener, "<WebServerData Version=\"1\"><Status>0</Status><Fehler/><VP><N>Demo</N><WA>Tage</WA></VP>"
                    + "<WR><F/><SN>München</SN><P>Demo</P><A>Tage</A>"
                    + "<W><DT>06.05.2024</DT><ZF>00:00:00</ZF><ZT>23:59:00</ZT><TF>12</TF><TB>19</TB><TE>°C</TE><WG>11</WG><WR>SW</WR><DH>1015</DH><DE>hPa</DE><FH>60</FH><FE>%</FE><NV>0</NV><NB>1.2</NB><NE>mm</NE><IR>0</IR></W>"
                    + "<W><DT>07.05.2024</DT><ZF>00:00:00</ZF><ZT>23:59:00</ZT><TF>15</TF><TB>15.04</TB><TE>°C</TE><IR>5</IR></W>"
                    + "<I><IC>iVBORw0</IC><IE>png</IE></I></WR></WebServerData>");
                var Page = new CPageWetter();
                await Task.Run(Page.Laden);

                string Anfrage = await Server;
                // The request path comes first in the recorded text, then the newline, then the
                // multipart body.
                Assert.StartsWith("/xam/XamWetter\n", Anfrage);
                Assert.Equal("48.14", Feld(Anfrage, "Lat"));
                Assert.Equal("11.58", Feld(Anfrage, "Lon"));
                Assert.Empty(Page.Fehler);
                Assert.Equal(2, Page.Items.Count);
                Assert.Equal("München", Page.Items[0].m_OrtText);
                // TF 12, TB 19 and TE °C give "12°C - 19°C". On the next line, WG 11 and WR SW
                // give "11 km/h SW".
                Assert.Equal("12°C - 19°C", Page.Items[0].m_TemperaturText);
                Assert.Equal("11 km/h SW", Page.Items[0].m_WindText);
                Assert.Equal("iVBORw0", Page.Items[0].m_IconBase64);
                // Nearly equal values show once; an icon index outside the list gives no icon.
                Assert.Equal("15°C", Page.Items[1].m_TemperaturText);
                // Index 5 against a single icon entry leaves the second day with an empty icon
                // string.
                Assert.Equal("", Page.Items[1].m_IconBase64);

                // Status 1 with an error text makes URL 1 fail with that text prefixed by "URL 1:
                // ". URL 2 reports that it was not given.
                Server = Antworte(Listener, "<WebServerData Version=\"1\"><Status>1</Status><Fehler>kein Wetterdienst</Fehler></WebServerData>");
                await Task.Run(Page.Laden);
                await Server;
                Assert.Contains(Page.Fehler, f => CSuccessResult.GetFehlermeldung(f) == "URL 1: kein Wetterdienst");
                Assert.Contains(Page.Fehler, f => CSuccessResult.GetFehlermeldung(f) == "URL 2: nicht angegeben");
            }
        }

        /// <summary>
        /// A local step with no network work: its network property carries only the given type, and
        /// the update itself always returns OK.
        /// </summary>
        class CLokal : CDatenaktualisierungBase
        {
            readonly CDatenaktualisierungNetworkProperty m_Network;
            public CLokal(CAssistentSchritt_DatenaktualisierungBase p, T_DatenaktualisierungNetworkTyp Typ) : base(p)
            {
                // Only the network type and null or empty values are passed, so these steps differ
                // only in the type and the ignore flag.
                m_Network = new CDatenaktualisierungNetworkProperty(null, "", "", "", Typ, null);
            }
            public override string GetBezeichnung() => "lokal";
            protected override CDatenaktualisierungNetworkProperty GetNetwork() => m_Network;
            protected override CSuccessResult DoAktualisierung() => CSuccessResult.OK();
        }

        class CDirekt : CAktualisierungDirectBase
        {
            protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand() => null;
            protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase Schritt, List<CDatenaktualisierungBase> Liste)
            {
                // Worked count: Never counts as switched off and NotMetered as metered.
                Liste.Add(new CLokal(Schritt, T_DatenaktualisierungNetworkTyp.Never));
                Liste.Add(new CLokal(Schritt, T_DatenaktualisierungNetworkTyp.NotMetered));
                // Always counts in neither group, only in the total.
                Liste.Add(new CLokal(Schritt, T_DatenaktualisierungNetworkTyp.Always));
                // With m_bIgnoreMeteredOderAusgeschaltet set, this Never step counts only in the
                // total. That gives 4 in total, 1 metered and 1 switched off.
                Liste.Add(new CLokal(Schritt, T_DatenaktualisierungNetworkTyp.Never) { m_bIgnoreMeteredOderAusgeschaltet = true });
            }
        }

        [Fact]
        public void AktualisierungDirect_CountsSwitchedOffAndMeteredSteps_IgnoredSettingCountsOnlyInTotal()
        {
            new CDirekt().GetCount(out int Gesamt, out int Metered, out int Ausgeschaltet);
            Assert.Equal(4, Gesamt);
            Assert.Equal(1, Metered);
            Assert.Equal(1, Ausgeschaltet);
        }
    }
}
