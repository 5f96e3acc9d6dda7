// Stands in for the company web server's command handling (../shared/PROTOCOL.md §5, §6): checks
// the login and the rights, lists and serves the files under data/files, answers the timestamped
// documents under data/docs and applies the uploads of the apps to those files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace WebServer
{
    /// <summary>One request: its form fields, the user and whether the answer is a file.</summary>
    public class CAnfrage
    {
        public HttpContext m_Ctx;
        public string m_Command;
        public IFormCollection m_Form;
        /// <summary>The user's entry in users.xml; null for the MobilKonverter (all rights).</summary>
        public XElement m_User;
        public string m_Login = "";
        public string m_Nutzer = "";
        /// <summary>The answer is the file itself, so an error must not come with HTTP 200.</summary>
        public bool m_bRaw;

        public string F(string Name) { return m_Form != null && m_Form.TryGetValue(Name, out var v) ? v.FirstOrDefault() ?? "" : ""; }
        public string[] Alle(string Name) { return m_Form != null && m_Form.TryGetValue(Name, out var v) ? v.ToArray() : new string[0]; }
        public DateTime? Zeitstempel(string Name)
        {
            string s = F(Name);
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime d) ? d : null;
        }
        public bool ResetAll => F("resetall") == "1";
    }

    public partial class CWebServer
    {
        readonly string m_Data;
        readonly int m_KonverterPort;
        readonly Dictionary<string, Func<CAnfrage, Task<IResult>>> m_Befehle;
        static readonly object m_Lock = new object();

        /// <summary>Command (or its start) → section and right the user needs.</summary>
        static readonly (string Befehl, string Rubrik, string Recht)[] m_Rechte =
        {
            ("XamTermin", "Termine", "Main"),
            ("XamFileListBstPlaner", "BstPlaner", "Main"), ("XamFileBstPlaner", "BstPlaner", "Main"),
            ("XamFileListDokPRJ", "Projekte", "Main"), ("XamFileDokPRJ", "Projekte", "Main"),
            ("XamFileListDokMFW", "Wartungen", "Main"), ("XamFileDokMFW", "Wartungen", "Main"),
            ("XamFileListDokREP", "Dokument", "ZugangReparatur"), ("XamFileDokREP", "Dokument", "ZugangReparatur"),
            ("XamFileListKunden", "StammdatenKunden", "Main"), ("XamFileKunden", "StammdatenKunden", "Main"),
            ("XamFileListProspekte", "ProspektBrowser", "Main"), ("XamFileProspekte", "ProspektBrowser", "Main"),
        };

        /// <summary>Timestamped documents: command → element that tells the app there is newer data (null: always sent).</summary>
        static readonly Dictionary<string, string> m_Docs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["XamNutzer"] = "FileInfo", ["XamBaustellen"] = "FileInfo", ["XamMaschinen"] = "FileInfo", ["XamStammdatenZeit"] = "FileInfo",
            ["XamFeiertage"] = "FileInfo", ["XamTermine"] = "FileInfo",
            ["XamStdZettel"] = "ZeitlisteModified", ["XamStdZettelGes"] = "ZeitlisteModified", ["XamZeitliste"] = "ZeitlisteModified",
            ["XamFileNameListPRJ"] = "Modified", ["XamFileNameListMFW"] = "Modified", ["XamFileNameListREP"] = "Modified",
            ["XamAnrufe"] = null,
        };

        /// <summary>File types whose content answer is XML in the envelope (month documents), not the file.</summary>
        static readonly string[] m_XmlInhalt = { "BstPlaner", "MFAuftragBstPlaner", "Abwesenheiten", "MFAuftragAbwesenheiten" };

        public CWebServer(string Data, int KonverterPort)
        {
            m_Data = Data;
            m_KonverterPort = KonverterPort;
            m_Befehle = new Dictionary<string, Func<CAnfrage, Task<IResult>>>(StringComparer.OrdinalIgnoreCase)
            {
                ["XamVerbindungstest"] = a => Task.FromResult(Xml(MitSSD(Antwort()))),
                ["XamZugangsrecht"] = a => Task.FromResult(Zugangsrecht(a)),
                ["XamMobilKonverterZugangDone"] = a => Task.FromResult(Xml(Antwort())),
                ["XamTerminUpdateAtServer"] = a => Task.FromResult(UpdateAtServer(a, Pfad("docs", "XamTermine.xml"), "TRML")),
                ["XamStdZettelUpdateAtServer"] = a => Task.FromResult(UpdateAtServer(a, DocPfad("XamStdZettel", a, true), "STDZ")),
                ["XamIMailUpdateAtServer"] = a => Task.FromResult(IMailUpdateAtServer(a)),
                ["XamIMail"] = a => Task.FromResult(IMail(a)),
                ["XamFotoDokuCreate"] = a => Task.FromResult(FotoDoku(a, true, null)),
                ["XamFotoDokuAdd"] = a => Task.FromResult(FotoDoku(a, false, "Data")),
                ["XamFotoDokuDone"] = a => Task.FromResult(FotoDoku(a, false, null)),
                ["XamWetter"] = a => Task.FromResult(Wetter(a)),
                ["XamPictAuftr"] = a => Task.FromResult(Link(a, "Pictures")),
                ["XamAuftrFormXml"] = a => Task.FromResult(Link(a, "Formulare")),
                ["XamAuftrFormPDF"] = a => Task.FromResult(Link(a, "Formulare")),
                ["XamAuftrFormPDFJpeg"] = a => Task.FromResult(Link(a, "Formulare")),
                ["XamRegisterNFC"] = a => Task.FromResult(RegisterNFC(a)),
                ["XamPictAuftrBulk"] = a => Task.FromResult(Bulk(a, "Pictures", "")),
                ["XamFilesBulkMFA"] = a => Task.FromResult(Bulk(a, "JobsAuftrag", ".xmfa")),
                ["XamAuftrUpd"] = AuftragUpdate,
            };
        }

        string Pfad(params string[] Teile) { return Path.Combine(new[] { m_Data }.Concat(Teile).ToArray()); }

        // ---------------------------------------------------------------- envelope

        public static XElement Antwort(int Status = 0, string Fehler = "")
        {
            return new XElement("WebServerData", new XAttribute("Version", 1), new XElement("Status", Status), new XElement("Fehler", Fehler));
        }

        XElement MitSSD(XElement Root)
        {
            XElement SSD = LadeXml(Pfad("server.xml"))?.Element("SSD");
            if (SSD != null)
                Root.Add(new XElement(SSD));
            Root.Add(new XElement("Zeit", ZS(DateTime.UtcNow)));
            return Root;
        }

        static IResult Xml(XElement Root, int HttpStatus = 200)
        {
            return Results.Text(new XDocument(new XDeclaration("1.0", "utf-8", null), Root).Declaration + "\n" + Root.ToString(), "text/xml; charset=utf-8", System.Text.Encoding.UTF8, HttpStatus);
        }

        /// <summary>An error: Status with text; for file answers with an HTTP error so the app does not store it.</summary>
        static IResult Fehler(CAnfrage a, int Status, string Text, int HttpStatus = 404)
        {
            Console.WriteLine("  -> Status " + Status + ": " + Text);
            return Xml(Antwort(Status, Text), a.m_bRaw ? HttpStatus : 200);
        }

        public static string ZS(DateTime Utc) { return Utc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture); }

        static XElement LadeXml(string Datei)
        {
            lock (m_Lock)
                return File.Exists(Datei) ? XDocument.Load(Datei).Root : null;
        }

        static void SpeichereXml(string Datei, XElement Root)
        {
            lock (m_Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Datei));
                new XDocument(Root).Save(Datei + ".$$$");
                File.Move(Datei + ".$$$", Datei, true);
            }
        }

        // ---------------------------------------------------------------- dispatch

        public async Task<IResult> HandleAsync(HttpContext Ctx, string Command)
        {
            var a = new CAnfrage { m_Ctx = Ctx, m_Command = Command };
            if (Ctx.Request.HasFormContentType)
                a.m_Form = await Ctx.Request.ReadFormAsync();
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + Command + " " + string.Join(" ", (a.m_Form?.Keys ?? new string[0]).Where(k => k != "pwd" && k != "Data").Select(k => k + "=" + Kurz(a.F(k)))));
            m_Befehle.TryGetValue(Command, out var Handler);
            string Typ = null;
            if (Handler == null && m_Docs.ContainsKey(Command))
                Handler = x => Task.FromResult(Doc(x));
            else if (Handler == null && Command.StartsWith("XamFileList", StringComparison.OrdinalIgnoreCase))
            {
                Typ = Command.Substring("XamFileList".Length);
                Handler = x => Task.FromResult(Dateiliste(x, Typ));
            }
            else if (Handler == null && Command.StartsWith("XamFileJobZumPC", StringComparison.OrdinalIgnoreCase))
                Handler = x => Upload(x, "Jobs" + Command.Substring("XamFileJobZumPC".Length));
            else if (Handler == null && Command.StartsWith("XamFile", StringComparison.OrdinalIgnoreCase))
            {
                Typ = Command.Substring("XamFile".Length);
                a.m_bRaw = !m_XmlInhalt.Contains(Typ, StringComparer.OrdinalIgnoreCase);
                Handler = x => Task.FromResult(DateiInhalt(x, Typ));
            }
            a.m_bRaw |= Command == "XamPictAuftrBulk" || Command == "XamFilesBulkMFA";
            if (Command != "XamVerbindungstest")
            {
                IResult LoginFehler = Anmelden(a);
                if (LoginFehler != null)
                    return LoginFehler;
                var Recht = m_Rechte.FirstOrDefault(r => Command.StartsWith(r.Befehl, StringComparison.OrdinalIgnoreCase));
                if (Recht.Befehl != null && !HatRecht(a, Recht.Rubrik, Recht.Recht))
                    return Fehler(a, 3, "Kein Zugangsrecht für " + Recht.Rubrik, 403);
            }
            if (Handler == null)
                return Fehler(a, 1, "Unbekannter Befehl " + Command, 400);
            try
            {
                return await Handler(a);
            }
            catch (Exception e) when (e is System.Xml.XmlException || e is IOException)
            {
                return Fehler(a, 1, "Fehler am Server: " + e.Message, 500);
            }
        }

        static string Kurz(string s) { return s.Length > 40 ? s.Substring(0, 40) + "…" : s; }

        /// <summary>
        /// login/pwd against users.xml; "ViaNFC" with the tag serial as password; on the
        /// converter port empty credentials (the converter works for the user set on the PC).
        /// </summary>
        IResult Anmelden(CAnfrage a)
        {
            string Login = a.F("login"), Pwd = a.F("pwd");
            if (a.m_Ctx.Connection.LocalPort == m_KonverterPort && Login == "" && Pwd == "")
            {
                a.m_Nutzer = (string)Konverter()?.Element("Nutzer") ?? "";
                return null;
            }
            XElement Users = LadeXml(Pfad("users.xml"));
            a.m_User = Users?.Elements("User").FirstOrDefault(u => Login == "ViaNFC"
                ? u.Elements("NFC").Any(n => Pwd != "" && string.Equals(n.Value, Pwd, StringComparison.OrdinalIgnoreCase))
                : string.Equals((string)u.Element("Login"), Login, StringComparison.OrdinalIgnoreCase) && (string)u.Element("Pwd") == Pwd);
            if (a.m_User == null)
                return Fehler(a, 2, "Login oder Passwort falsch", 401);
            a.m_Login = (string)a.m_User.Element("Login");
            a.m_Nutzer = (string)a.m_User.Element("Nutzer") ?? "";
            return null;
        }

        /// <summary>What is set on the PC's MobilKonverter: the user (Nutzer) and the rights (ZR) it hands over.</summary>
        XElement Konverter()
        {
            return LadeXml(Pfad("server.xml"))?.Element("Konverter");
        }

        static bool HatRecht(CAnfrage a, string Rubrik, string Recht)
        {
            if (a.m_User == null)
                return true;
            string w = a.m_User.Element("ZR")?.Element(Rubrik)?.Element(Recht)?.Value.Trim();
            return w == "1" || string.Equals(w, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Name without the " (M)"/" (A)" marker, for comparing persons.</summary>
        static string OhneMA(string Name)
        {
            Name = (Name ?? "").Trim();
            return Name.EndsWith(" (M)") || Name.EndsWith(" (A)") ? Name.Substring(0, Name.Length - 4).Trim() : Name;
        }

        // ---------------------------------------------------------------- access rights

        IResult Zugangsrecht(CAnfrage a)
        {
            var ZR = new XElement("ZR", new XElement("HD", 1),
                new XElement("BearbeiterInfos", new XElement("HabeNutzer", a.m_Nutzer != "" ? 1 : 0), new XElement("Nutzer", a.m_Nutzer)));
            // The MobilKonverter (no user) hands over the rights set for it on the PC.
            XElement Rechte = a.m_User ?? Konverter();
            foreach (XElement Rubrik in Rechte?.Element("ZR")?.Elements() ?? Enumerable.Empty<XElement>())
                if (Rubrik.Name.LocalName != "BearbeiterInfos")
                    ZR.Add(new XElement(Rubrik));
            XElement Root = MitSSD(Antwort());
            Root.Add(ZR);
            return Xml(Root);
        }

        // ---------------------------------------------------------------- timestamped documents

        /// <summary>docs/Command/login.xml when there is one (or when the user's own is wanted), else docs/Command.xml.</summary>
        string DocPfad(string Command, CAnfrage a, bool bNurEigene = false)
        {
            string Eigene = Pfad("docs", Command, a.m_Login + ".xml");
            return bNurEigene || File.Exists(Eigene) ? Eigene : Pfad("docs", Command + ".xml");
        }

        /// <summary>
        /// The document's elements follow the envelope when the app has none or an older copy
        /// (its Zeitstempel is before the file's time); the flag element says whether they do.
        /// </summary>
        IResult Doc(CAnfrage a)
        {
            // The sheets of all workers (XamStdZettelGes) are those of every login together.
            string[] Dateien = string.Equals(a.m_Command, "XamStdZettelGes", StringComparison.OrdinalIgnoreCase) && Directory.Exists(Pfad("docs", "XamStdZettel"))
                ? Directory.GetFiles(Pfad("docs", "XamStdZettel"), "*.xml") : new[] { DocPfad(a.m_Command, a) }.Where(File.Exists).ToArray();
            string Flag = m_Docs[a.m_Command];
            XElement Root = Antwort();
            DateTime? Lokal = a.ResetAll ? null : a.Zeitstempel("Zeitstempel");
            bool bNeuer = Dateien.Any(d => Lokal == null || File.GetLastWriteTimeUtc(d) > Lokal.Value.AddSeconds(2));
            if (Flag == "FileInfo")
                Root.Add(new XElement("FileInfo", new XElement("SrcIsOlder", bNeuer ? 1 : 0)));
            else if (Flag != null)
                Root.Add(new XElement(Flag, bNeuer ? 1 : 0));
            if (bNeuer || Flag == null)
                Anhaengen(Root, Dateien);
            // Appointments: the user's own; those of others and those without a person only with that right.
            if (string.Equals(a.m_Command, "XamTermine", StringComparison.OrdinalIgnoreCase) && a.m_User != null)
                Root.Element("TRML")?.Elements("IT").Where(t =>
                {
                    var Namen = t.Element("NUAR")?.Elements("IT").Select(n => OhneMA((string)n.Element("N"))).ToList() ?? new List<string>();
                    return !(Namen.Contains(OhneMA(a.m_Nutzer), StringComparer.OrdinalIgnoreCase) || HatRecht(a, "Termine", Namen.Count == 0 ? "OhneZuordnung" : "AndererNutzer"));
                }).Remove();
            return Xml(Root);
        }

        /// <summary>The elements of the files' roots into Root; a list already there gets the items of the others.</summary>
        static void Anhaengen(XElement Root, IEnumerable<string> Dateien)
        {
            foreach (XElement Liste in Dateien.SelectMany(d => LadeXml(d).Elements()))
            {
                XElement Vorhanden = Root.Element(Liste.Name);
                if (Vorhanden == null)
                    Root.Add(new XElement(Liste));
                else
                    Vorhanden.Add(Liste.Elements().Select(e => new XElement(e)));
            }
        }

        /// <summary>
        /// An appointment or time sheet sent by the app (Data: HasOldData, OldData, HasNewData,
        /// NewData, matched by the GUID "G"): added, changed or deleted in the list ListName of the
        /// document; the answer R tells S(uccess), F(ehler), W(arnung).
        /// </summary>
        IResult UpdateAtServer(CAnfrage a, string Datei, string ListName)
        {
            XElement Item = XElement.Parse(a.F("Data"));
            bool HasNew = Item.Element("HasNewData")?.Value == "1", HasOld = Item.Element("HasOldData")?.Value == "1";
            XElement Neu = Item.Element("NewData"), Alt = Item.Element("OldData");
            string Guid = (string)(HasNew ? Neu : Alt)?.Element("G") ?? "";
            string Fehlertext = "", Warnung = "";
            if (ListName == "TRML")
            {
                string Recht = HasNew ? (HasOld ? "Aendern" : "Neuanlage") : "Loeschen";
                if (!HatRecht(a, "Termine", Recht))
                    Fehlertext = "Kein Zugangsrecht (" + Recht + ") für Termine";
            }
            if (Guid == "")
                Fehlertext = "Daten ohne GUID";
            if (Fehlertext == "")
                lock (m_Lock)
                {
                    XElement Doc = LadeXml(Datei) ?? new XElement("data");
                    XElement Liste = Doc.Element(ListName);
                    if (Liste == null)
                        Doc.Add(Liste = new XElement(ListName));
                    XElement AmServer = Liste.Elements("IT").FirstOrDefault(i => (string)i.Element("G") == Guid);
                    if (HasOld && AmServer == null)
                        Warnung = "Eintrag war am Server nicht (mehr) vorhanden";
                    AmServer?.Remove();
                    if (HasNew)
                    {
                        XElement NeuItem = new XElement("IT", Neu.Elements());
                        if (ListName == "STDZ")
                            NeuItem.SetElementValue("S", 1);
                        Liste.Add(NeuItem);
                    }
                    SpeichereXml(Datei, Doc);
                }
            XElement Root = Antwort();
            Root.Add(new XElement("R", new XElement("S", Fehlertext == "" ? 1 : 0), new XElement("F", Fehlertext), new XElement("W", Warnung)));
            return Xml(Root);
        }

        // ---------------------------------------------------------------- internal mail

        /// <summary>A mail written in the app: stored with the server's time so the recipient's next XamIMail fetches it.</summary>
        IResult IMailUpdateAtServer(CAnfrage a)
        {
            XElement Mail = XElement.Parse(a.F("Data"));
            string Guid = (string)Mail.Element("G") ?? "";
            lock (m_Lock)
            {
                XElement Doc = LadeXml(Pfad("imail.xml")) ?? new XElement("data", new XElement("IML"));
                Doc.Element("IML").Elements("IT").Where(i => (string)i.Element("G") == Guid).Remove();
                if (string.IsNullOrEmpty((string)Mail.Element("S")))
                    Mail.SetElementValue("S", a.m_Nutzer);
                Mail.SetElementValue("T", ZS(DateTime.UtcNow));
                Mail.SetElementValue("GL", 0);
                Mail.SetElementValue("GZ", "");
                Doc.Element("IML").Add(Mail);
                SpeichereXml(Pfad("imail.xml"), Doc);
            }
            XElement Root = Antwort();
            Root.Add(new XElement("R", new XElement("S", Guid != "" ? 1 : 0), new XElement("F", Guid != "" ? "" : "iMail ohne GUID")));
            return Xml(Root);
        }

        /// <summary>
        /// EuG: the mails the user has read (marked read here); answer: the user's mails newer
        /// than ZA, the acknowledged EuG, and in GuG/ZA the user's sent mails that were read.
        /// </summary>
        IResult IMail(CAnfrage a)
        {
            string Ich = OhneMA(a.m_Nutzer);
            bool Meine(XElement m, string Feld) => string.Equals(OhneMA((string)m.Element(Feld)), Ich, StringComparison.OrdinalIgnoreCase);
            string[] Gelesen = a.F("EuG").Split(';', StringSplitOptions.RemoveEmptyEntries);
            DateTime? Seit = a.ResetAll ? null : a.Zeitstempel("ZA");
            XElement Root = Antwort(), Liste = new XElement("IML"), GuG = new XElement("GuG"), ZA = new XElement("ZA");
            lock (m_Lock)
            {
                XElement Doc = LadeXml(Pfad("imail.xml")) ?? new XElement("data", new XElement("IML"));
                foreach (XElement m in Doc.Element("IML").Elements("IT"))
                {
                    if (Gelesen.Contains((string)m.Element("G")) && Meine(m, "E") && (string)m.Element("GL") != "1")
                    {
                        m.SetElementValue("GL", 1);
                        m.SetElementValue("GZ", ZS(DateTime.UtcNow));
                    }
                    DateTime.TryParse((string)m.Element("T"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime T);
                    if ((Meine(m, "E") || Meine(m, "S")) && (Seit == null || T > Seit.Value))
                        Liste.Add(new XElement(m));
                    if (Meine(m, "S") && (string)m.Element("GL") == "1")
                    {
                        GuG.Add(new XElement("Guid", (string)m.Element("G")));
                        ZA.Add(new XElement("Timestamp", (string)m.Element("GZ")));
                    }
                }
                if (Gelesen.Length > 0)
                    SpeichereXml(Pfad("imail.xml"), Doc);
            }
            Root.Add(Liste, new XElement("EuG", Gelesen.Select(g => new XElement("Guid", g))), GuG, ZA);
            return Xml(Root);
        }

        // ---------------------------------------------------------------- photo documentation

        /// <summary>
        /// Create (Ziel) gives a new ID; Add appends a part (Data) to it; Done closes it. Stored in
        /// fotodoku/ID/ as Ziel.xml, Teil_N.xml and Done.
        /// </summary>
        IResult FotoDoku(CAnfrage a, bool bCreate, string Feld)
        {
            string ID = bCreate ? DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) : a.F("ID");
            string Dir = Pfad("fotodoku", Path.GetFileName(ID));
            if (ID == "" || (!bCreate && !Directory.Exists(Dir)))
                return Fehler(a, 1, "Fotodokumentation " + ID + " nicht vorhanden");
            if (!bCreate && File.Exists(Path.Combine(Dir, "Done")))
                return Fehler(a, 1, "Fotodokumentation " + ID + " ist bereits abgeschlossen");
            Directory.CreateDirectory(Dir);
            if (bCreate)
                SpeichereXml(Path.Combine(Dir, "Ziel.xml"), new XElement("Ziel", XElement.Parse(a.F("Ziel")), new XElement("Login", a.m_Login)));
            else if (Feld != null)
                SpeichereXml(Path.Combine(Dir, "Teil_" + (Directory.GetFiles(Dir, "Teil_*.xml").Length + 1) + ".xml"), XElement.Parse(a.F(Feld)));
            else
                File.WriteAllText(Path.Combine(Dir, "Done"), ZS(DateTime.UtcNow));
            XElement Root = Antwort();
            Root.Add(new XElement("ID", ID));
            return Xml(Root);
        }
    }
}
