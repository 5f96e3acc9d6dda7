/*
 * Runs the web server download tasks against local servers inside the test process and checks both
 * the requests they send and how they treat the answers. The first test queues three canned
 * answers on an HttpListener, sends three access-rights requests in that order, and then awaits
 * the recorded requests to check their path and form fields. The second test builds a self-signed
 * certificate and a raw TLS server for two connections, and expects the download to fail without
 * the certificate's fingerprint and succeed with it. The third test checks validation in the
 * credential wizard's URL and login steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EnterpriseApplications.Tests.ObbeNex;
using ObbeNex.Download;
using WebServerBase.Assistenten;
using WebServerBase.DownloadTask;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using EnterpriseApplications.Tests.PelbeRen;
using Xunit;

namespace EnterpriseApplications.Tests.WebServerBase
{
    /// <summary>
    /// xUnit does not run classes in the same named collection in parallel with each other. This
    /// matters because these tests change static state such as CZugangsdaten.Current and the
    /// download length counter.
    /// </summary>
    [Collection("ObbeNexAppData")]
    public class WebServerTransportTests
    {
        /// <summary>
        /// The result is loaded only when the download succeeded, so on failure Result is null.
        /// Callers then read the task's own error text instead, as the Task3 block does.
        /// </summary>
        static async Task<(bool Ok, global::ObbeNex.Base.CSuccessResult Result)> Sende(CDownloadTaskWebServer_XmlDoc Task, string BaseUrl)
        {
            // The first call passes BaseUrl with a trailing slash and the later calls without one.
            // Only the first request's path is asserted.
            bool Ok = await Task.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(BaseUrl), "", CancellationToken.None, null);
            return (Ok, Ok ? await Task.LoadFromTempFileAsync() : null);
        }

        [Fact]
        public async Task Zugangsrecht_RequestCarriesCommandAndCredentials_AnswerIsParsed_ErrorsAreReported()
        {
            // These values must be set before any request, because the first recorded request is
            // expected to carry them as the login and pwd fields.
            CZugangsdaten.Current.m_Login = "max";
            CZugangsdaten.Current.m_Password = "geheim";
            string BaseUrl = CTestServer.Start(out HttpListener Listener);
            using (HttpListener ListenerImTest = Listener)
            {
                // The answers are consumed in order, one per request, so the three task blocks
                // below must run in this sequence: a success with rights data, a status-2 answer
                // with an empty error, and an HTTP 404 with error text. Awaiting ServerTask yields
                // the recorded requests.
                var ServerTask = CTestServer.Antworte(Listener,
                    (200, "<WebServerData Version=\"1\"><Status>0</Status><Fehler/><ZR><HD>1</HD><Termine><Main>1</Main><Neuanlage>1</Neuanlage></Termine><Unbekannt><X>7</X></Unbekannt></ZR></WebServerData>"),
                    (200, "<WebServerData Version=\"1\"><Status>2</Status><Fehler/></WebServerData>"),
                    (404, "<WebServerData Version=\"1\"><Status>1</Status><Fehler>Datei nicht gefunden</Fehler></WebServerData>"));
                // Resetting the counter here means the greater-than-100 check further down counts
                // only the first answer's body.
                CDownloadImmediate.ResetLengthContentDatenDownload();

                // Setting bResetAll is expected to send resetall=1. Task2 leaves it unset, and its
                // request must lack the field entirely.
                using (var Task1 = new CDownloadTaskWebServer_Zugangsrecht { bResetAll = true })
                {
                    var (Ok, Result) = await Sende(Task1, BaseUrl + "/");
                    Assert.True(Ok && global::ObbeNex.Base.CSuccessResult.Success(Result));
                    // Stored and loaded again: the known rights and those of a section the program does not know.
                    var Datei = new CZugangsrechtCommonBase("TestZugangsrecht");
                    Datei.InitFrom(Task1.m_Data.m_XmlZugangsrecht.m_Zugangsrecht);
                    Datei.SaveNow();
                    var Geladen = new CZugangsrechtCommonBase("TestZugangsrecht");
                    // Termine and X are attached to Geladen before LoadNow is called, and the
                    // assertions read their values afterwards.
                    var Termine = new CZugangsInformation_Termine(Geladen);
                    // X addresses the entry X inside the section Unbekannt, which the first answer
                    // fills with 7.
                    var X = new CZugangsInformationTupel_String(Geladen, new CZugangsInformation_MainZugang(Geladen, new CInternalExternalName("Unbekannt", "")), new CInternalExternalName("X", "X"));
                    Geladen.LoadNow();
                    // The answer has Main and Neuanlage but no Loeschen entry, so the delete right
                    // must come out false.
                    Assert.True(Geladen.m_HabeDatenVonWebServer && Termine.m_MainZugang && Termine.m_HabeNeuanlageZugang && !Termine.m_HabeLoeschenZugang);
                    Assert.Equal("7", X.m_Value);
                    Assert.True(CDownloadImmediate.GetLengthContentDatenDownload() > 100);
                }

                using (var Task2 = new CDownloadTaskWebServer_Zugangsrecht())
                {
                    // Status 2 still counts as a completed transport, so Ok is true. The error
                    // message is derived from the status because the Fehler element is empty.
                    var (Ok, Result) = await Sende(Task2, BaseUrl);
                    Assert.True(Ok);
                    Assert.Equal("Login oder Passwort falsch", Result.Fehlermeldung);
                }

                using (var Task3 = new CDownloadTaskWebServer_Zugangsrecht())
                {
                    // On HTTP 404 the download itself fails, and the text from the body's Fehler
                    // element ends up in m_Fehlermeldung.
                    var (Ok, _) = await Sende(Task3, BaseUrl);
                    Assert.False(Ok);
                    Assert.Equal("Datei nicht gefunden", Task3.m_Fehlermeldung);
                }

                // Anfragen is indexed in request order, so index 0 is Task1 and index 1 is Task2.
                var Anfragen = await ServerTask;
                Assert.Equal("/xam/XamZugangsrecht", Anfragen[0].Pfad);
                Assert.Equal("max", Anfragen[0].Felder["login"]);
                Assert.Equal("geheim", Anfragen[0].Felder["pwd"]);
                Assert.Equal("1", Anfragen[0].Felder["resetall"]);
                Assert.False(Anfragen[1].Felder.ContainsKey("resetall"));
            }
        }

        [Fact]
        public async Task Https_SelfSignedCertificate_AcceptedOnlyWithItsFingerprint()
        {
            using (var Key = RSA.Create(2048))
            {
                var Request = new CertificateRequest("CN=127.0.0.1", Key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                // Validity runs from one day before to one day after now, so small clock
                // differences cannot make the certificate not yet valid.
                using (var Zertifikat = Request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
                {
                    // The expected fingerprint is the SHA-256 of the certificate's DER bytes,
                    // written as 64 uppercase hex characters without separators.
                    string Hash = Convert.ToHexString(SHA256.HashData(Zertifikat.RawData));
                    // Port 0 lets the operating system choose a free port, which is read back on
                    // the next line.
                    var Listener = new TcpListener(IPAddress.Loopback, 0);
                    Listener.Start();
                    string Url = "https://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port + "/dl/x";
                    var ServerTask = Task.Run(async () =>
                    {
                        // Two connections are served, one for each DoDownloadAsync call below.
                        for (int i = 0; i < 2; i++)
                        {
                            using (TcpClient Client = await Listener.AcceptTcpClientAsync())
                            {
                                using (var Ssl = new SslStream(Client.GetStream()))
                                {
                                    try
                                    {
                                        // A client that rejects the certificate breaks off during or right after the handshake.
                                        await Ssl.AuthenticateAsServerAsync(Zertifikat);
                                        var Reader = new StreamReader(Ssl);
                                        // Reads header lines until the blank line that ends the
                                        // request. ReadLineAsync returns null at end of stream,
                                        // which also ends the loop.
                                        while (!string.IsNullOrEmpty(await Reader.ReadLineAsync())) { }
                                        // Content-Length 5 matches the five bytes of Hallo, and
                                        // Connection: close ends the exchange after one response.
                                        await Ssl.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\nConnection: close\r\n\r\nHallo"));
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        Listener.Stop();
                    });

                    using (var Task1 = new CDownloadTaskWebServer_Zugangsrecht())
                    {
                        // With no fingerprint the untrusted certificate is refused, but the hash
                        // of the server certificate is still recorded and must equal Hash.
                        Assert.False(await Task1.DoDownloadAsync(Url, "", "Temp", "fp1.tmp", CancellationToken.None, null));
                        Assert.Equal(Hash, CDownloadImmediate.m_LastServerCertHash);
                        // The user may enter the fingerprint with separators and in lower case.
                        string Fingerprint = string.Join(":", Regex.Matches(Hash.ToLowerInvariant(), "..").Select(m => m.Value));
                        Assert.True(await Task1.DoDownloadAsync(Url, Fingerprint, "Temp", "fp2.tmp", CancellationToken.None, null));
                        // Awaiting ServerTask ensures both connections were served and the
                        // listener stopped before the certificate and key are disposed.
                        await ServerTask;
                    }
                }
            }
        }
    
        [Fact]
        public async Task ZugangsdatenSchritte_UrlNurHttpOderHttps_FingerabdruckNurBeiHttps_LoginPflicht()
        {
            var Page = new CAssistentMainPage_Zugangsdaten();
            CAssistentSchritt_Zugangsdaten_WebServer_URL Url = Page.m_URL;
            Url.m_URL1.m_Value = "ftp://127.0.0.1";
            Url.m_URL2.m_Value = "";
            // Only http and https schemes are accepted. URL2 is left empty so the message can only
            // come from URL1.
            Assert.Equal("Bitte Url beginnend mit http:// oder https:// eingeben.", (await Url.CanLeave()).Fehlermeldung);
            // An upper-case scheme is accepted. OnChangedHttps updates visibility so that only
            // URL1, which uses https, shows a fingerprint field.
            Url.m_URL1.m_Value = "HTTPS://127.0.0.1:5443";
            Url.OnChangedHttps();
            Assert.True(Url.m_URL1Fingerprint.IsVisible && !Url.m_URL2Fingerprint.IsVisible);
            Assert.True(global::ObbeNex.Base.CSuccessResult.Success(await Url.CanLeave()));

            // An empty login must block leaving the step even when a password is given.
            Page.m_Login.m_Login.m_Value = "";
            Page.m_Login.m_Password.m_Value = "geheim";
            Assert.False(global::ObbeNex.Base.CSuccessResult.Success(await Page.m_Login.CanLeave()));
        }
    }
}
