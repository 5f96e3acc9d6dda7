// Stands in for the weather service behind the web server (XamWetter): instead of asking a
// provider it computes the forecast from the position and the date (same input, same answer).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace WebServer
{
    public partial class CWebServer
    {
        static readonly string[] m_Aktionen = { "Tage", "Stunden", "Aktuell" };
        static readonly string[] m_Icons = { "sonne", "wolken", "regen" };
        static readonly string[] m_Richtungen = { "N", "NO", "O", "SO", "S", "SW", "W", "NW" };

        /// <summary>
        /// Provider, Aktion, Lat, Lon: VP lists the provider "Demo" with its actions; WR holds
        /// 7 days (Tage), the next 24 hours (Stunden) or the current hour (Aktuell) and the icons
        /// they refer to (IR). It names no station (SN empty): the app names the place.
        /// </summary>
        IResult Wetter(CAnfrage a)
        {
            string Provider = a.F("Provider") == "" ? "Demo" : a.F("Provider");
            string Aktion = a.F("Aktion") == "" ? m_Aktionen[0] : a.F("Aktion");
            double.TryParse(a.F("Lat"), NumberStyles.Float, CultureInfo.InvariantCulture, out double Lat);
            double.TryParse(a.F("Lon"), NumberStyles.Float, CultureInfo.InvariantCulture, out double Lon);
            var WR = new XElement("WR", new XElement("F", ""), new XElement("SN", ""),
                new XElement("P", Provider), new XElement("A", Aktion));
            if (Provider != "Demo" || !m_Aktionen.Contains(Aktion))
                WR.Element("F").Value = "Anbieter oder Abfrage unbekannt: " + Provider + " / " + Aktion;
            else
            {
                DateTime Heute = DateTime.UtcNow.Date;
                bool bTage = Aktion == "Tage";
                bool bAktuell = Aktion == "Aktuell";
                for (int i = 0; i < (bTage ? 7 : bAktuell ? 1 : 24); i++)
                {
                    DateTime Von = bTage ? Heute.AddDays(i) : DateTime.UtcNow.Date.AddHours(DateTime.UtcNow.Hour + (bAktuell ? 0 : 1) + i);
                    WR.Add(WetterItem(Lat, Lon, Von, bTage));
                }
                foreach (string Icon in m_Icons)
                {
                    string Datei = Pfad("wetter", Icon + ".png");
                    WR.Add(new XElement("I", new XElement("IC", File.Exists(Datei) ? Convert.ToBase64String(File.ReadAllBytes(Datei)) : ""), new XElement("IE", "png")));
                }
            }
            XElement Root = Antwort();
            Root.Add(new XElement("VP", new XElement("N", "Demo"), m_Aktionen.Select(x => new XElement("WA", x))));
            Root.Add(WR);
            return Xml(Root);
        }

        /// <summary>A number 0..1 that depends only on the position (to 0.01°), the day and k.</summary>
        static double Zufall(double Lat, double Lon, DateTime Tag, int k)
        {
            long h = (long)Math.Round(Lat * 100) * 73856093L ^ (long)Math.Round(Lon * 100) * 19349663L ^ (Tag.Date.Ticks / TimeSpan.TicksPerDay) * 83492791L ^ k * 2654435761L;
            h = (h ^ (h >> 13)) * 1274126177L;
            return (h & 0xFFFF) / 65535.0;
        }

        static XElement WetterItem(double Lat, double Lon, DateTime Von, bool bTag)
        {
            var CI = CultureInfo.InvariantCulture;
            // Warmer near the equator and in the hemisphere's summer; the rest varies per day.
            double Saison = Math.Cos(2 * Math.PI * (Von.DayOfYear - 200) / 365.0) * (Lat >= 0 ? 1 : -1);
            double Basis = 27 - 0.4 * Math.Abs(Lat) + 9 * Saison + 6 * (Zufall(Lat, Lon, Von, 1) - 0.5);
            double Regen = Zufall(Lat, Lon, Von, 2) < 0.4 ? 0 : Math.Round(8 * Zufall(Lat, Lon, Von, 3), 1);
            double Feuchte = Math.Round(45 + 50 * Zufall(Lat, Lon, Von, 4));
            int Icon = Regen > 0 ? 2 : Feuchte > 70 ? 1 : 0;
            double Von_, Bis_;
            if (bTag)
            {
                Von_ = Math.Round(Basis - 5);
                Bis_ = Math.Round(Basis + 4);
            }
            else
            {
                Von_ = Bis_ = Math.Round(Basis - 5 * Math.Cos(2 * Math.PI * (Von.Hour - 3) / 24.0));
                Regen = Math.Round(Regen / 8, 1);
            }
            return new XElement("W",
                new XElement("DT", Von.ToString("dd.MM.yyyy", CI)),
                new XElement("ZF", bTag ? "00:00:00" : Von.ToString("HH:00:00", CI)),
                new XElement("ZT", bTag ? "23:59:00" : Von.ToString("HH:59:00", CI)),
                new XElement("TF", Von_.ToString(CI)), new XElement("TB", Bis_.ToString(CI)), new XElement("TE", "°C"),
                new XElement("WG", Math.Round(3 + 35 * Zufall(Lat, Lon, Von, 5)).ToString(CI)),
                new XElement("WR", m_Richtungen[(int)(8 * Zufall(Lat, Lon, Von, 6)) % 8]),
                new XElement("DH", Math.Round(990 + 40 * Zufall(Lat, Lon, Von, 7)).ToString(CI)), new XElement("DE", "hPa"),
                new XElement("FH", Feuchte.ToString(CI)), new XElement("FE", "%"),
                new XElement("NV", "0"), new XElement("NB", Regen.ToString(CI)), new XElement("NE", "mm"),
                new XElement("IR", Icon));
        }
    }
}
