using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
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
    /// The geodata master data (postcode, place, latitude, longitude), kept as the binary file
    /// Stammdaten/Geodaten.bin in the app data folder. Written with System.IO.BinaryWriter:
    /// Int32 count, then per place String PLZ, String Ort, Double Breite, Double Laenge.
    /// </summary>
    public class CStammdaten_Geodaten_Binary
    {
        public List<CGeodatenItem_Binary> m_ItemArray = new List<CGeodatenItem_Binary>();

        public Task<CSuccessResult> LadeStammdaten()
        {
            return Task.Run(() =>
            {
                m_ItemArray.Clear();
                MFFSFile File = MFFSFileSystem.Current.AppData.CreateSubdirectory("Stammdaten").GetFile("Geodaten.bin");
                if (!File.Exists)
                    return CSuccessResult.Fehler("Geodatenbank nicht vorhanden");
                try
                {
                    using (var Reader = new BinaryReader(File.OpenRead()))
                    {
                        for (int Anzahl = Reader.ReadInt32(); Anzahl > 0; Anzahl--)
                            m_ItemArray.Add(new CGeodatenItem_Binary { m_PLZStr = Reader.ReadString(), m_Ort = Reader.ReadString(), m_Breite = Reader.ReadDouble(), m_Laenge = Reader.ReadDouble() });
                    }
                }
                catch (IOException e)
                {
                    return CSuccessResult.Fehler("Geodatenbank nicht lesbar: " + e.Message);
                }
                return CSuccessResult.OK();
            });
        }
    }
}
