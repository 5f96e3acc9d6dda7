using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace PlattformSpecific.PDF
{
    /// <summary>
    /// Renders the pages of a PDF file to images (PDFium through PDFtoImage), with its annotations and filled-in
    /// form fields, as the platform's PDF renderer does.
    /// </summary>
    public class CPDF_ImagePages : IPDF_ImagePages
    {
        const int m_Dpi = 150;
        byte[] m_PdfBytes;
        uint m_PageCount;

        public Task<bool> Open(string Filename)
        {
            return Task.Run(() =>
            {
                try
                {
                    m_PdfBytes = File.ReadAllBytes(Filename);
                    m_PageCount = (uint)PDFtoImage.Conversion.GetPageCount(m_PdfBytes);
                    return true;
                }
                catch (Exception)
                {
                    m_PdfBytes = null;
                    m_PageCount = 0;
                    return false;
                }
            });
        }

        public uint GetPageCount()
        {
            return m_PageCount;
        }

        /// <summary>The page as PNG and the factor that fits it into MaxAusgabeWidth x MaxAusgabeHeight; (null, 0) past the end.</summary>
        public (Stream, double) GetImageStream(uint Page, double MaxAusgabeWidth, double MaxAusgabeHeight)
        {
            if (m_PdfBytes == null || Page >= m_PageCount)
                return (null, 0);
            var Options = new PDFtoImage.RenderOptions(Dpi: m_Dpi, WithAnnotations: true, WithFormFill: true);
            using (SKBitmap Bm = PDFtoImage.Conversion.ToImage(m_PdfBytes, (int)Page, null, Options))
            {
                double Faktor = Math.Min(MaxAusgabeWidth / Bm.Width, MaxAusgabeHeight / Bm.Height);
                var Stream = new MemoryStream();
                Bm.Encode(Stream, SKEncodedImageFormat.Png, 100);
                Stream.Position = 0;
                return (Stream, Faktor);
            }
        }
    }
}
