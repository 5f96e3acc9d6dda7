// Stands in for the office side of the web server that takes the ValtaLix app's personnel changes
// of an order (XamAuftrUpd, document "UpdateAuftragData": HB/B site managers, HV/V foreman,
// HM/M workers; HA=1 with D/G for the order itself, else BG/BD/BA for the planner entry).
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
    public partial class CWebServer
    {
        async Task<IResult> AuftragUpdate(CAnfrage a)
        {
            IFormFile Teil = a.m_Form?.Files.GetFile("data");
            if (Teil == null)
                return Fehler(a, 1, "Keine Änderungsdaten gesendet");
            XElement Upd;
            using (var s = Teil.OpenReadStream())
                Upd = await XElement.LoadAsync(s, LoadOptions.None, default);
            string W(string n) => (string)Upd.Element(n) ?? "";
            var Nutzer = LadeXml(Pfad("docs", "XamNutzer.xml"))?.Element("NUAR")?.Elements("IT").ToList() ?? new List<XElement>();
            XElement Person(string Elem, string Name)
            {
                XElement n = Nutzer.FirstOrDefault(x => (string)x.Element("N") == Name);
                bool bAng = (string)n?.Element("NA") == "1";
                string ID = (string)n?.Element("ID") ?? "-1";
                return new XElement(Elem, new XElement("M", bAng ? "-1" : ID), new XElement("A", bAng ? ID : "-1"));
            }
            lock (m_Lock)
            {
                if (W("HA") == "1")
                {
                    string Datei = FindeDatei(Pfad("files", "JobsAuftrag"), Path.GetFileName(W("D")));
                    XElement Auftrag = Datei == null ? null : LadeXml(Datei);
                    if (Auftrag == null || (string)Auftrag.Element("G") != W("G"))
                        return Fehler(a, 1, "Auftrag " + W("D") + " am Server nicht gefunden");
                    XElement Pers = Auftrag.Element("PERS");
                    if (Pers == null)
                        Auftrag.Add(Pers = new XElement("PERS"));
                    if (W("HB") == "1")
                    {
                        Pers.Elements("BLT").Remove();
                        Pers.Add(Upd.Elements("B").Select(b => Person("BLT", b.Value)));
                    }
                    if (W("HV") == "1")
                    {
                        Pers.Elements("VORA").Remove();
                        if (W("V") != "")
                            Pers.Add(Person("VORA", W("V")));
                    }
                    if (W("HM") == "1")
                    {
                        Pers.Elements("MAIT").Remove();
                        Pers.Add(Upd.Elements("M").Select(m => Person("MAIT", m.Value)));
                    }
                    Auftrag.Add(new XElement("CHANGEIT", new XElement("B", a.m_Nutzer), new XElement("D", DateTime.Now.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)),
                        new XElement("Z", DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture)), new XElement("N", "Personal geändert (mobil)")));
                    SpeichereXml(Datei, Auftrag);
                }
                else
                {
                    // The planner entry BG on BD (or on all its dates with BA): foreman first, then the workers.
                    foreach (string Datei in Directory.Exists(Pfad("files", "BstPlaner")) ? Directory.GetFiles(Pfad("files", "BstPlaner")) : new string[0])
                    {
                        XElement Monat = LadeXml(Datei);
                        var Eintraege = Monat.Descendants("IT").Where(e => (string)e.Element("G") == W("BG") && (W("BA") == "1" || (string)e.Element("D") == W("BD"))).ToList();
                        foreach (XElement e in Eintraege)
                        {
                            XElement RL = e.Element("RL") ?? new XElement("RL");
                            var Vorarbeiter = W("HV") == "1" ? (W("V") == "" ? new XElement[0] : new[] { Ressource(W("V"), true) }) : RL.Elements("IT").Where(r => (string)r.Element("V") == "1").ToArray();
                            var Mitarbeiter = W("HM") == "1" ? Upd.Elements("M").Select(m => Ressource(m.Value, false)).ToArray() : RL.Elements("IT").Where(r => (string)r.Element("V") != "1").ToArray();
                            e.Element("RL")?.Remove();
                            e.Add(new XElement("RL", Vorarbeiter.Concat(Mitarbeiter).Select(r => new XElement(r))));
                        }
                        if (Eintraege.Count > 0)
                            SpeichereXml(Datei, Monat);
                    }
                }
            }
            return Xml(Antwort());
        }

        /// <summary>A planner resource: type 1 (M) or 2 (A) and the name without its marker.</summary>
        static XElement Ressource(string Name, bool bVorarbeiter)
        {
            return new XElement("IT", new XElement("T", Name.EndsWith(" (A)") ? 2 : 1), new XElement("N", OhneMA(Name)), new XElement("V", bVorarbeiter ? 1 : 0));
        }
    }
}
