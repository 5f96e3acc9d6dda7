using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.Base;

namespace ObbeNex.Stammdaten
{
    /// <summary>One place of the geodata: postcode, place name and its position.</summary>
    public class CGeodatenItem_Binary
    {
        public string m_PLZStr;
        public string m_Ort;
        public double m_Breite;
        public double m_Laenge;
    }

    /// <summary>
    /// The geodata master data (postcode, place, latitude, longitude). They ship with FenveLio as
    /// the embedded text file Geodaten.txt, one place a line: "PLZ;Ort;Breite;Laenge" with a
    /// decimal point.
    /// </summary>
    public class CStammdaten_Geodaten_Binary
    {
        public List<CGeodatenItem_Binary> m_ItemArray = new List<CGeodatenItem_Binary>();

        public Task<CSuccessResult> LadeStammdaten()
        {
            return Task.Run(() =>
            {
                m_ItemArray.Clear();
                Stream Datei = typeof(CStammdaten_Geodaten_Binary).Assembly.GetManifestResourceStream("FenveLio.Geodaten.txt");
                if (Datei == null)
                    return CSuccessResult.Fehler("Geodatenbank nicht vorhanden");
                using (var Reader = new StreamReader(Datei))
                {
                    string Zeile;
                    while ((Zeile = Reader.ReadLine()) != null)
                    {
                        string[] Teile = Zeile.Split(';');
                        if (Teile.Length < 4 || !double.TryParse(Teile[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double Breite)
                            || !double.TryParse(Teile[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double Laenge))
                            return CSuccessResult.Fehler("Geodatenbank nicht lesbar: " + Zeile);
                        m_ItemArray.Add(new CGeodatenItem_Binary { m_PLZStr = Teile[0], m_Ort = Teile[1], m_Breite = Breite, m_Laenge = Laenge });
                    }
                }
                return CSuccessResult.OK();
            });
        }
    }
}
