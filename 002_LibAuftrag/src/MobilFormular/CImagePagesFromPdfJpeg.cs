/*
 * Serves the pages of a form as images from a single bundle file. Open walks the file once and
 * records each page's byte offset and length. GetImageStream later reopens the file, reads one
 * page's bytes and returns them unchanged, together with a scale factor worked out from the
 * decoded bitmap size.
 */
using ObbeNex.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LibAuftrag.MobilFormular
{
    class CImagePagesFromPdfJpeg : PlattformSpecific.PDF.IPDF_ImagePages
    {
        string m_Filename;
        /// <summary>
        /// One entry per page: the offset of its data from the file start, and its byte length.
        /// </summary>
        List<(long, int)> m_Pages = new List<(long, int)>();
        uint m_CurPage;

        public (Stream, double) GetImageStream(uint Page, double MaxAusgabeWidth, double MaxAusgabeHeight)
        {
            m_CurPage = Page;
            // An out-of-range page gives (null, 0); m_CurPage is still updated to the requested
            // page.
            if (Page >= m_Pages.Count)
                return (null, 0);
            var PageData = m_Pages[(int)Page];
            try
            {
                using (Stream stream = File.OpenRead(m_Filename))
                {
                    long Position = PageData.Item1;
                    stream.Seek(Position, SeekOrigin.Begin);
                    byte[] bytes = new byte[PageData.Item2];
                    if (stream.Read(bytes, 0, PageData.Item2) != PageData.Item2)
                        return (null, 0);
                    double Faktor = 0;
                    // Decoding is used only to measure the page; the stream returned holds the raw
                    // bytes, not a resized image.
                    var Bm = SkiaSharp.SKBitmap.Decode(bytes);
                    if (Bm != null)
                    {
                        ImageWithZoom.GetKorrektSize(Bm.Width, Bm.Height, MaxAusgabeWidth, MaxAusgabeHeight, out var Width, out var Height);
                        if (Bm.Width > 0)
                            Faktor = 1.0 * Width / Bm.Width;
                        if (Bm.Height > 0)
                            Faktor = Math.Min(Faktor, 1.0 * Height / Bm.Height);
                        Bm.Dispose();
                    }
                    return (new MemoryStream(bytes), Faktor);
                }
            }
            catch (Exception)
            {
            }
            return (null, 0);
        }

        /// <summary>
        /// ermittle Anzahl der Pages
        /// </summary>
        public uint GetPageCount()
        {
            return (uint)m_Pages.Count;
        }

        /// <summary>
        /// Reads four bytes as an Int32 in the platform's byte order; fewer than four bytes
        /// available returns false.
        /// </summary>
        bool LeseInt(Stream stream, ref int Value)
        {
            byte[] bytes = new byte[4];
            if (stream.Read(bytes, 0, 4) != 4)
                return false;
            Value = BitConverter.ToInt32(bytes, 0);
            return true;
        }

        /// <summary>
        /// Die Datei ist wie folgt aufgebaut: eine Tabelle mit Versionsnummer, Elementzahl, Position und Länge im Stream.
        /// Es folgen die Binärdaten für jede Seite.
        /// </summary>
        public Task<bool> Open(string Filename)
        {
            m_Filename = Filename;
            try
            {
                using (Stream stream = File.OpenRead(Filename))
                {
                    int Version = 0;
                    int Count = 0;
                    if (!LeseInt(stream, ref Version)) return Task.FromResult(false);
                    // Only version 0 is accepted.
                    if (Version != 0) return Task.FromResult(false);
                    if (!LeseInt(stream, ref Count)) return Task.FromResult(false);
                    for (int i = 0; i < Count; i++)
                    {
                        int Length = 0;
                        if (!LeseInt(stream, ref Length)) return Task.FromResult(false);
                        // Each page's data starts right after its length field; with count 2 and a
                        // first length of 100, page 0 starts at offset 12 and the next length
                        // field at 112.
                        m_Pages.Add((stream.Position, Length));
                        stream.Seek(Length, SeekOrigin.Current);
                    }
                    return Task.FromResult(true);
                }
            }
            catch (Exception)
            {
            }
            return Task.FromResult(false);
        }
    }
}
