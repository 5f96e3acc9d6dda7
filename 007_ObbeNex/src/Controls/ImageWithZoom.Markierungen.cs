using System;
using System.Collections.Generic;
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Foto;
using SkiaSharp;

namespace ObbeNex.Controls
{
    /// <summary>An image decoded and encoded again (scaled as the photo options say).</summary>
    public class CSKDataMitImage : IDisposable
    {
        public SKImage m_SKImage;
        public SKData m_SKData;

        public void Dispose()
        {
            m_SKData?.Dispose();
            m_SKImage?.Dispose();
        }
    }

    public partial class ImageWithZoom
    {
        /// <summary>The markings drawn over the picture, in pixels of the picture.</summary>
        protected readonly List<CDrawingObjectPath> completedPaths = new List<CDrawingObjectPath>();

        /// <summary>Draws markings given in picture pixels into Dst, where the picture of ImageSize is drawn.</summary>
        public static void DrawMarkierungen(SKCanvas Canvas, IEnumerable<CDrawingObjectPath> Markierungen, SKRect Dst, SKSize ImageSize)
        {
            if (Markierungen == null || ImageSize.Width <= 0)
                return;
            float f = Dst.Width / ImageSize.Width;
            using (var Paint = new SKPaint { Color = SKColors.Red, Style = SKPaintStyle.Stroke, StrokeWidth = Math.Max(2, Math.Max(ImageSize.Width, ImageSize.Height) / 200f) * f, IsAntialias = true, StrokeCap = SKStrokeCap.Round, StrokeJoin = SKStrokeJoin.Round })
            {
                foreach (CDrawingObjectPath Markierung in Markierungen)
                {
                    if (Markierung.m_Points.Count == 0)
                        continue;
                    using (var Path = new SKPath())
                    {
                        Path.MoveTo(Dst.Left + Markierung.m_Points[0].X * f, Dst.Top + Markierung.m_Points[0].Y * f);
                        for (int i = 1; i < Markierung.m_Points.Count; i++)
                            Path.LineTo(Dst.Left + Markierung.m_Points[i].X * f, Dst.Top + Markierung.m_Points[i].Y * f);
                        if (Markierung.m_Points.Count == 1)
                            Path.LineTo(Dst.Left + Markierung.m_Points[0].X * f + 0.1f, Dst.Top + Markierung.m_Points[0].Y * f);
                        Canvas.DrawPath(Path, Paint);
                    }
                }
            }
        }

        /// <summary>
        /// The longest side that Options allow (0 = unchanged), applied to Size; ScaleSize is the
        /// result.
        /// </summary>
        static SKSizeI GetScaleSize(SKSizeI Size, IFotoOptions Options)
        {
            int Max = Options?.GetMaxBildgroesse() ?? 0;
            int Laengste = Math.Max(Size.Width, Size.Height);
            if (Max <= 0 || Laengste <= Max)
                return Size;
            double f = (double)Max / Laengste;
            return new SKSizeI(Math.Max(1, (int)Math.Round(Size.Width * f)), Math.Max(1, (int)Math.Round(Size.Height * f)));
        }

        static CSKDataMitImage Encode(SKImage Quelle, IEnumerable<CDrawingObjectPath> Markierungen, IFotoOptions Options, out SKSizeI ScaleSize)
        {
            ScaleSize = GetScaleSize(new SKSizeI(Quelle.Width, Quelle.Height), Options);
            using (var Surface = SKSurface.Create(new SKImageInfo(ScaleSize.Width, ScaleSize.Height)))
            {
                var Rect = SKRect.Create(0, 0, ScaleSize.Width, ScaleSize.Height);
                Surface.Canvas.DrawImage(Quelle, Rect);
                DrawMarkierungen(Surface.Canvas, Markierungen, Rect, new SKSize(Quelle.Width, Quelle.Height));
                var Result = new CSKDataMitImage { m_SKImage = Surface.Snapshot() };
                Result.m_SKData = Result.m_SKImage.Encode(SKEncodedImageFormat.Jpeg, Options?.GetJpegQualitaet() ?? 90);
                return Result;
            }
        }

        /// <summary>
        /// Decodes the picture and encodes it as JPEG, reduced as Options say; null when the stream
        /// is no picture.
        /// </summary>
        public static CSKDataMitImage GetSKDataFromStream(Stream Stream, IFotoOptions Options, out SKSizeI ScaleSize)
        {
            ScaleSize = new SKSizeI();
            using (var Quelle = SKImage.FromEncodedData(Stream))
                return Quelle == null ? null : Encode(Quelle, null, Options, out ScaleSize);
        }

        /// <summary>
        /// The picture of Filename with the markings drawn in, reduced as Options say, as Base64 JPEG;
        /// false when the file is missing or no picture.
        /// </summary>
        public static bool GetImageMitMarkierungAsBase64(List<CDrawingObjectPath> Markierungen, string Filename, IFotoOptions Options, out string ContentBase64, out string BildType)
        {
            ContentBase64 = null;
            BildType = "jpg";
            try
            {
                MFFSFile File = MFFSFileSystem.GetFile(Filename);
                if (!File.Exists)
                    return false;
                using (var Stream = File.OpenRead())
                using (var Quelle = SKImage.FromEncodedData(Stream))
                {
                    if (Quelle == null)
                        return false;
                    using (var Result = Encode(Quelle, Markierungen, Options, out SKSizeI ScaleSize))
                        ContentBase64 = Convert.ToBase64String(Result.m_SKData.ToArray());
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
