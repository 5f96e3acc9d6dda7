// Stands in for the web server's file store: the lists (XamFileList{Typ}), contents (XamFile{Typ}),
// uploads (XamFileJobZumPC{Typ}), download links (/dl/...) and NFC registration, on data/files/{Typ}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace WebServer
{
    public partial class CWebServer
    {
        /// <summary>Types that the two apps (or list and content) name differently but that share one folder.</summary>
        static readonly Dictionary<string, string> m_Ordner = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["JobVomPCAuftrag"] = "JobsAuftrag", ["MFAuftragMat"] = "Material", ["MFAuftragBstPlaner"] = "BstPlaner",
            ["MFAuftragAbwesenheiten"] = "Abwesenheiten", ["ArbeitsDokusZuMFAuftrag"] = "JobsBautagebuch", ["ArbeitsDokuZuMFAuftrag"] = "JobsBautagebuch",
        };

        /// <summary>data/files/Typ with an optional sub-folder; ".." is not allowed to leave it.</summary>
        string Ordner(string Typ, string SubDir)
        {
            string Basis = Pfad("files", m_Ordner.TryGetValue(Typ, out string Gemeinsam) ? Gemeinsam : Typ);
            string Dir = Path.GetFullPath(Path.Combine(Basis, (SubDir ?? "").Replace('\\', '/').TrimStart('/')));
            return Dir.StartsWith(Path.GetFullPath(Basis)) ? Dir : Basis;
        }

        /// <summary>The file Name (given without extension, or with it) in Dir, or null.</summary>
        static string FindeDatei(string Dir, string Name)
        {
            if (!Directory.Exists(Dir) || Name == "" || Name.Contains(".."))
                return null;
            if (File.Exists(Path.Combine(Dir, Name)))
                return Path.Combine(Dir, Name);
            return Directory.GetFiles(Dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// DL/IT{N name without extension (a *.AlmeNo with it), Z time, G size, D folder, SD entries}: the files of the
        /// type (subdir), only those changed within juengeralstage days, folders with their
        /// entries when recursive=1. ArbeitsDokus of an order: the uploads named "order_…".
        /// </summary>
        IResult Dateiliste(CAnfrage a, string Typ)
        {
            int Tage = int.TryParse(a.F("juengeralstage"), out int t) ? t : 0;
            bool Rekursiv = a.F("recursive") == "1";
            string Dir = Ordner(Typ, a.F("subdir"));
            Func<string, bool> Filter = f => true;
            if (a.F("auftrag") != "")
                Filter = f => Path.GetFileName(f).StartsWith(a.F("auftrag") + "_", StringComparison.OrdinalIgnoreCase);
            if (string.Equals(Typ, "JobsBautagebuch", StringComparison.OrdinalIgnoreCase))
                Dir = Ordner(Typ, a.m_Login);
            if (string.Equals(Typ, "JobsAuftrag", StringComparison.OrdinalIgnoreCase) && a.m_User != null)
                Filter = f => BetrifftNutzer(f, a.m_Nutzer);
            XElement Root = Antwort();
            Root.Add(new XElement("DL", ListeOrdner(Dir, Tage, Rekursiv, Filter, a.F("auftrag") != "")));
            return Xml(Root);
        }

        static IEnumerable<XElement> ListeOrdner(string Dir, int Tage, bool Rekursiv, Func<string, bool> Filter, bool bAlleUnterordner)
        {
            if (!Directory.Exists(Dir))
                yield break;
            foreach (string d in Directory.GetDirectories(Dir).OrderBy(x => x))
            {
                if (bAlleUnterordner)
                {
                    foreach (XElement e in ListeOrdner(d, Tage, false, Filter, true))
                        yield return e;
                    continue;
                }
                var It = new XElement("IT", new XElement("N", Path.GetFileName(d)), new XElement("Z", ZS(Directory.GetLastWriteTimeUtc(d))), new XElement("G", 0), new XElement("D", 1));
                if (Rekursiv)
                    It.Add(new XElement("SD", ListeOrdner(d, Tage, true, Filter, false)));
                yield return It;
            }
            foreach (string f in Directory.GetFiles(Dir).Where(Filter).OrderBy(x => x))
            {
                DateTime Z = File.GetLastWriteTimeUtc(f);
                if (Tage > 0 && Z < DateTime.UtcNow.AddDays(-Tage))
                    continue;
                // A photo documentation among a target's files keeps its extension, so the app keeps it too.
                string N = f.EndsWith(".AlmeNo", StringComparison.OrdinalIgnoreCase) ? Path.GetFileName(f) : Path.GetFileNameWithoutExtension(f);
                yield return new XElement("IT", new XElement("N", N), new XElement("Z", ZS(Z)), new XElement("G", new FileInfo(f).Length), new XElement("D", 0));
            }
        }

        /// <summary>
        /// file (repeated in bulk) in subdir: the file itself with X-Zeitstempel, or for the
        /// month documents the envelope with the elements of all requested months (a month
        /// without data gives none).
        /// </summary>
        IResult DateiInhalt(CAnfrage a, string Typ)
        {
            string Dir = Ordner(Typ, a.F("subdir"));
            if (string.Equals(Typ, "ArbeitsDokuZuMFAuftrag", StringComparison.OrdinalIgnoreCase) && Directory.Exists(Dir))
                Dir = Directory.GetDirectories(Dir).FirstOrDefault(d => FindeDatei(d, a.F("file")) != null) ?? Dir;
            if (!a.m_bRaw)
            {
                XElement Root = Antwort();
                Anhaengen(Root, a.Alle("file").Select(n => FindeDatei(Dir, n)).Where(d => d != null));
                return Xml(Root);
            }
            string Gesucht = FindeDatei(Dir, a.F("file"));
            if (Gesucht == null)
                return Fehler(a, 1, "Datei nicht gefunden: " + a.F("file"));
            return DateiAntwort(a.m_Ctx, Gesucht);
        }

        static IResult DateiAntwort(HttpContext Ctx, string Datei)
        {
            DateTime Z = File.GetLastWriteTimeUtc(Datei);
            Ctx.Response.Headers["X-Zeitstempel"] = ZS(Z);
            return Results.Bytes(File.ReadAllBytes(Datei), "application/octet-stream", lastModified: new DateTimeOffset(Z));
        }

        /// <summary>
        /// An upload (file, ext, zeitstempel, file part "data"): stored in files/Typ/login with
        /// the device's time, so the next list shows it with that time.
        /// </summary>
        async Task<IResult> Upload(CAnfrage a, string Typ)
        {
            IFormFile Teil = a.m_Form?.Files.GetFile("data");
            string Name = Path.GetFileName(a.F("file") + (a.F("ext") != "" ? "." + a.F("ext").TrimStart('.') : ""));
            if (Teil == null || a.F("file") == "")
                return Fehler(a, 1, "Keine Datei gesendet");
            string Datei = Path.Combine(Ordner(Typ, a.m_Login), Name);
            Directory.CreateDirectory(Path.GetDirectoryName(Datei));
            using (var Ziel = File.Create(Datei))
                await Teil.CopyToAsync(Ziel);
            if (a.Zeitstempel("zeitstempel") is DateTime Z)
                File.SetLastWriteTimeUtc(Datei, Z);
            return Xml(Antwort());
        }

        /// <summary>
        /// A picture or form file by its link name (file, zeitstempel of the device's copy):
        /// Result{URL "dl/Art/name", SrcIsOlder when the device has none or an older one}.
        /// </summary>
        IResult Link(CAnfrage a, string Art)
        {
            string Name = a.F("file").Replace('\\', '/');
            string Datei = Path.GetFullPath(Pfad("files", Art, Name));
            if (Name.Contains("..") || !File.Exists(Datei))
                return Fehler(a, 1, "Datei nicht gefunden: " + Name);
            DateTime? Lokal = a.ResetAll ? null : a.Zeitstempel("zeitstempel");
            bool bNeuer = Lokal == null || File.GetLastWriteTimeUtc(Datei) > Lokal.Value.AddSeconds(2);
            XElement Root = Antwort();
            Root.Add(new XElement("Result", new XElement("URL", "dl/" + Art + "/" + Uri.EscapeDataString(Name).Replace("%2F", "/")), new XElement("SrcIsOlder", bNeuer ? 1 : 0)));
            return Xml(Root);
        }

        public Task<IResult> SendeLinkAsync(HttpContext Ctx, string Pfad)
        {
            string Basis = Path.GetFullPath(this.Pfad("files"));
            string Datei = Path.GetFullPath(Path.Combine(Basis, Uri.UnescapeDataString(Pfad ?? "").TrimStart('/')));
            if (!Datei.StartsWith(Basis) || !File.Exists(Datei))
                return Task.FromResult(Xml(Antwort(1, "Datei nicht gefunden: " + Pfad), 404));
            return Task.FromResult(DateiAntwort(Ctx, Datei));
        }

        /// <summary>nfc: the tag serial is bound to the login unless another login holds it.</summary>
        IResult RegisterNFC(CAnfrage a)
        {
            string Serial = a.F("nfc").Trim();
            if (Serial == "")
                return Fehler(a, 1, "Keine Seriennummer");
            lock (m_Lock)
            {
                XElement Users = LadeXml(Pfad("users.xml"));
                XElement Andere = Users.Elements("User").FirstOrDefault(u => u.Elements("NFC").Any(n => string.Equals(n.Value, Serial, StringComparison.OrdinalIgnoreCase)));
                if (Andere != null && (string)Andere.Element("Login") != a.m_Login)
                    return Fehler(a, 1, "Der NFC-Tag ist bereits einem anderen Login zugeordnet");
                if (Andere == null)
                {
                    Users.Elements("User").First(u => (string)u.Element("Login") == a.m_Login).Add(new XElement("NFC", Serial));
                    SpeichereXml(Pfad("users.xml"), Users);
                }
            }
            return Xml(Antwort());
        }

        /// <summary>
        /// Several files in one answer (file and zeitstempel repeated, checkonly=1 only asks
        /// which are newer), written with a BinaryWriter: "MFXB", version 1, count, then per
        /// file its name, status (0 current, 1 newer here, 2 error + text) and for 1 the UTC
        /// ticks, length and bytes.
        /// </summary>
        IResult Bulk(CAnfrage a, string Art, string Extension)
        {
            string[] Namen = a.Alle("file"), Zeiten = a.Alle("zeitstempel");
            bool bNurPruefen = a.F("checkonly") == "1";
            var Ms = new MemoryStream();
            using (var w = new BinaryWriter(Ms, System.Text.Encoding.UTF8, true))
            {
                w.Write(0x4D465842);
                w.Write(1);
                w.Write(Namen.Length);
                for (int i = 0; i < Namen.Length; i++)
                {
                    string Datei = Path.GetFullPath(Pfad("files", Art, Namen[i].Replace('\\', '/') + Extension));
                    w.Write(Namen[i]);
                    if (Namen[i].Contains("..") || !File.Exists(Datei))
                    {
                        w.Write((byte)2);
                        w.Write("Datei nicht gefunden: " + Namen[i]);
                        continue;
                    }
                    DateTime Z = File.GetLastWriteTimeUtc(Datei);
                    bool bLokal = !a.ResetAll && i < Zeiten.Length && DateTime.TryParse(Zeiten[i], System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime Lokal) && Z <= Lokal.AddSeconds(2);
                    w.Write((byte)(bLokal ? 0 : 1));
                    if (bLokal || bNurPruefen)
                        continue;
                    byte[] Inhalt = File.ReadAllBytes(Datei);
                    w.Write(Z.Ticks);
                    w.Write((long)Inhalt.Length);
                    w.Write(Inhalt);
                }
            }
            return Results.Bytes(Ms.ToArray(), "application/octet-stream");
        }

        /// <summary>
        /// An order concerns a person when it names them in PERS (worker "M", employee "A" by
        /// their ID in the personnel list) or a planner entry for it lists them.
        /// </summary>
        bool BetrifftNutzer(string Auftrag, string Nutzer)
        {
            XElement n = LadeXml(Pfad("docs", "XamNutzer.xml"))?.Element("NUAR")?.Elements("IT").FirstOrDefault(x => (string)x.Element("N") == Nutzer);
            string Tag = (string)n?.Element("NA") == "1" ? "A" : "M", ID = (string)n?.Element("ID");
            if (ID != null && LadeXml(Auftrag)?.Element("PERS")?.Elements().Any(p => (string)p.Element(Tag) == ID) == true)
                return true;
            string Planer = Pfad("files", "BstPlaner");
            return Directory.Exists(Planer) && Directory.GetFiles(Planer).SelectMany(d => LadeXml(d).Descendants("IT"))
                .Any(e => string.Equals((string)e.Element("MA")?.Element("SN"), Path.GetFileName(Auftrag), StringComparison.OrdinalIgnoreCase)
                    && e.Element("RL")?.Elements("IT").Any(r => string.Equals((string)r.Element("N"), OhneMA(Nutzer), StringComparison.OrdinalIgnoreCase)) == true);
        }
    }
}
