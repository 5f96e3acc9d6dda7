// Stands in for the company's web server that the PelbeRen and ValtaLix apps synchronise with
// (and, on a second port, for the PC's MobilKonverter, which speaks the same protocol with empty
// credentials). ../shared/PROTOCOL.md §5/§6: POST /xam/{Command} with multipart/form-data, answers
// in the envelope <WebServerData Version="1"><Status/><Fehler/>…</WebServerData> or the file itself;
// links GET /dl/{path}. All data lives in plain files under the data folder:
//   users.xml                 logins: Pwd, Nutzer (personnel name), NFC serials, rights ZR/Section/Right
//   server.xml                SSD sent with the connection test and the access rights; Konverter: the
//                             user (Nutzer) and rights (ZR) set on the MobilKonverter
//   docs/{Command}.xml        timestamped documents (XamNutzer, XamTermine, …); docs/{Command}/{login}.xml
//                             when the data is per login (XamStdZettel, XamAnrufe, XamZeitliste)
//   imail.xml                 all internal mails
//   files/{Typ}/…             XamFileList{Typ} / XamFile{Typ}; uploads in files/Jobs{Typ}/{login};
//                             links: files/Pictures, files/Formulare
//   fotodoku/{ID}/            received photo documentations;  wetter/*.png  weather icons
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace WebServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (GetArg(args, "--data", null) == null)
            {
                // The seed folder is tracked: the server works on a copy of it.
                Console.Error.WriteLine("Aufruf: WebServer --data DIR [--port N] [--konverter-port N] [--https-port N] (DIR: eine Kopie von stubs/WebServer/data)");
                return 2;
            }
            WebApplication App = CreateApp(args);
            App.Start();
            foreach (string Url in App.Urls)
                Console.WriteLine("WebServer hört auf " + Url);
            if (m_Zertifikat != null)
                Console.WriteLine("Fingerabdruck (https): " + Convert.ToHexString(SHA256.HashData(m_Zertifikat.RawData)));
            // The texts the apps read from a QR code (FormsHost: qr TEXT, lines joined by \n).
            Console.WriteLine("QR Zugangsdaten: MF Login\\n001\\nLogin: max\\nPasswort: geheim\\nURL1: " + App.Urls.First());   // no "URL2: " line: the app trims each line and an empty "URL2:" is an unknown line
            string KonverterPort = GetArg(args, "--konverter-port", null);
            if (KonverterPort != null)
                Console.WriteLine("QR MobilKonverter: MFPreaefixIPPort127.0.0.1:" + KonverterPort);
            App.WaitForShutdown();
            return 0;
        }

        static string GetArg(string[] args, string Name, string Vorgabe)
        {
            int i = Array.IndexOf(args, Name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Vorgabe;
        }

        static X509Certificate2 m_Zertifikat;

        /// <summary>
        /// --port N (5080), --konverter-port N (none), --https-port N (none; a self-signed
        /// certificate for the fingerprint check), --data DIR (required): the server works on DIR directly. Port 0 picks a free port (tests read App.Urls after the start).
        /// </summary>
        public static WebApplication CreateApp(string[] args)
        {
            int Port = int.Parse(GetArg(args, "--port", "5080"));
            string KonverterPort = GetArg(args, "--konverter-port", null);
            string HttpsPort = GetArg(args, "--https-port", null);
            string Daten = GetArg(args, "--data", null);

            WebApplicationBuilder Builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
            Builder.Logging.SetMinimumLevel(LogLevel.Warning);
            Builder.Services.Configure<FormOptions>(o => { o.ValueLengthLimit = int.MaxValue; o.MultipartBodyLengthLimit = long.MaxValue; });
            Builder.WebHost.ConfigureKestrel(k =>
            {
                k.Limits.MaxRequestBodySize = null;
                k.Listen(IPAddress.Loopback, Port);
                if (KonverterPort != null)
                    k.Listen(IPAddress.Loopback, int.Parse(KonverterPort));
                if (HttpsPort != null)
                {
                    using (var Rsa = RSA.Create(2048))
                    {
                        var Anfrage = new CertificateRequest("CN=127.0.0.1", Rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        using X509Certificate2 Neu = Anfrage.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
                        m_Zertifikat = X509CertificateLoader.LoadPkcs12(Neu.Export(X509ContentType.Pfx), null);
                        k.Listen(IPAddress.Loopback, int.Parse(HttpsPort), o => o.UseHttps(m_Zertifikat));
                    }
                }
            });
            WebApplication App = Builder.Build();
            // The apps build links as GetUrl()+"/"+URL, so a doubled slash is taken as one.
            App.Use((Ctx, Next) =>
            {
                Ctx.Request.Path = new PathString(System.Text.RegularExpressions.Regex.Replace(Ctx.Request.Path.Value ?? "", "/{2,}", "/"));
                return Next();
            });
            App.UseRouting();
            var Server = new CWebServer(Path.GetFullPath(Daten), KonverterPort == null ? -1 : int.Parse(KonverterPort));
            App.MapPost("/xam/{Command}", (HttpContext Ctx, string Command) => Server.HandleAsync(Ctx, Command));
            App.MapGet("/dl/{**Pfad}", (HttpContext Ctx, string Pfad) => Server.SendeLinkAsync(Ctx, Pfad));
            return App;
        }
    }
}
