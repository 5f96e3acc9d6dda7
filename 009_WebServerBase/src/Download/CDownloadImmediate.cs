using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObbeNex.Base;

namespace ObbeNex.Download
{
    /// <summary>
    /// Runs one HTTP(S) transfer at once. For https the hash of the server's certificate is kept
    /// (m_LastServerCertHash); a certificate that fails the normal check is still accepted when its
    /// hash equals the fingerprint the user stored for that address. All received bytes are counted
    /// for the background notification.
    /// </summary>
    public static class CDownloadImmediate
    {
        /// <summary>
        /// SHA-256 of the DER certificate last presented by a server, hex upper case without
        /// separators; null until an https connection was made.
        /// </summary>
        public static string m_LastServerCertHash;

        static long m_LengthContentDatenDownload;

        public static bool IsHttp(string Url)
        {
            return Url != null && Url.Trim().StartsWith("http://", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsHttps(string Url)
        {
            return Url != null && Url.Trim().StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        public static long GetLengthContentDatenDownload()
        {
            return Interlocked.Read(ref m_LengthContentDatenDownload);
        }

        public static void ResetLengthContentDatenDownload()
        {
            Interlocked.Exchange(ref m_LengthContentDatenDownload, 0);
        }

        /// <summary>Upper case hex without ':', '-' or blanks, so fingerprints compare in any notation.</summary>
        static string NormalizeFingerprint(string Fingerprint)
        {
            return new string((Fingerprint ?? "").Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant();
        }

        internal static bool IsZertifikatAkzeptiert(X509Certificate2 Zertifikat, SslPolicyErrors Fehler, string Fingerprint)
        {
            if (Zertifikat == null)
                return false;
            string Hash = Convert.ToHexString(SHA256.HashData(Zertifikat.RawData));
            m_LastServerCertHash = Hash;
            if (Fehler == SslPolicyErrors.None)
                return true;
            string Erwartet = NormalizeFingerprint(Fingerprint);
            return Erwartet.Length > 0 && Erwartet == Hash;
        }

        /// <summary>
        /// Sends a GET (Content null) or POST to Url and copies a successful answer into Ziel.
        /// A failed answer gives its status, or the Fehler text of the server's XML envelope.
        /// </summary>
        internal static async Task<CSuccessResult> DownloadAsync(string Url, HttpContent Content, string Fingerprint, Stream Ziel, CancellationToken Token, ISetProgress Progress)
        {
            using (var Handler = new HttpClientHandler())
            {
                Handler.ServerCertificateCustomValidationCallback = (Msg, Zertifikat, Chain, Fehler) => IsZertifikatAkzeptiert(Zertifikat, Fehler, Fingerprint);
                // Uploads of large documents may take long on a mobile network.
                using (var Client = new HttpClient(Handler) { Timeout = TimeSpan.FromMinutes(30) })
                using (var Request = new HttpRequestMessage(Content == null ? HttpMethod.Get : HttpMethod.Post, Url.Trim()) { Content = Content })
                using (var Response = await Client.SendAsync(Request, HttpCompletionOption.ResponseHeadersRead, Token).ConfigureAwait(false))
                {
                    if (!Response.IsSuccessStatusCode)
                    {
                        string Text = await Response.Content.ReadAsStringAsync(Token).ConfigureAwait(false);
                        Interlocked.Add(ref m_LengthContentDatenDownload, Text.Length);
                        return CSuccessResult.Fehler(GetServerFehler(Text) ?? string.Format("Server meldet {0} {1}", (int)Response.StatusCode, Response.ReasonPhrase));
                    }

                    long? Gesamt = Response.Content.Headers.ContentLength;
                    using (Stream Quelle = await Response.Content.ReadAsStreamAsync(Token).ConfigureAwait(false))
                    {
                        byte[] Buffer = new byte[81920];
                        long Gelesen = 0;
                        int n;
                        while ((n = await Quelle.ReadAsync(Buffer, 0, Buffer.Length, Token).ConfigureAwait(false)) > 0)
                        {
                            await Ziel.WriteAsync(Buffer, 0, n, Token).ConfigureAwait(false);
                            Gelesen += n;
                            Interlocked.Add(ref m_LengthContentDatenDownload, n);
                            if (Progress != null && Gesamt > 0)
                                Progress.SetProgress((int)(100 * Gelesen / Gesamt.Value), string.Format("{0} von {1} KB", Gelesen / 1024, Gesamt.Value / 1024));
                        }
                        return CSuccessResult.OK();
                    }
                }
            }
        }

        /// <summary>The Fehler element of an error answer in the envelope, or null.</summary>
        static string GetServerFehler(string Text)
        {
            try
            {
                var e = XDocument.Parse(Text).Root?.Elements().FirstOrDefault(x => string.Equals(x.Name.LocalName, "Fehler", StringComparison.OrdinalIgnoreCase));
                return string.IsNullOrWhiteSpace(e?.Value) ? null : e.Value;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
