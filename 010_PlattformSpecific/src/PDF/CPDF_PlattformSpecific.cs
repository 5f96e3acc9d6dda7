using System.Collections.Generic;
using System.IO;

namespace PlattformSpecific.PDF
{
    /// <summary>
    /// The platform's PDF support; null means the platform does not offer that interface. This machine renders
    /// PDF pages to images but has no view that shows a PDF itself.
    /// </summary>
    public class CPDF_PlattformSpecific
    {
        public IPDF_ImagePages GetInterface_ImagePages()
        {
            return new CPDF_ImagePages();
        }

        /// <summary>Every page of the PDF file as an encoded image fitting 1200 x 1700; null when the file cannot be opened.</summary>
        public List<byte[]> GetSeitenAlsBilder(string Filename)
        {
            IPDF_ImagePages Pdf = GetInterface_ImagePages();
            if (!Pdf.Open(Filename).Result)
                return null;
            var Seiten = new List<byte[]>();
            for (uint i = 0; i < Pdf.GetPageCount(); i++)
            {
                (Stream Bild, double Faktor) = Pdf.GetImageStream(i, 1200, 1700);
                if (Bild == null)
                    break;
                using (Bild)
                using (var Ms = new MemoryStream())
                {
                    Bild.CopyTo(Ms);
                    Seiten.Add(Ms.ToArray());
                }
            }
            return Seiten;
        }

        public IPDF_ShowPDF GetInterface_ShowPDF()
        {
            return null;
        }
    }
}
