using System.IO;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// Supplies the picture an ImageWithZoom shows and lets the supplier take part in drawing.
    /// </summary>
    public interface IPageShowImages
    {
        /// <summary>
        /// The encoded picture; the caller disposes the stream. Null means no picture.
        /// </summary>
        Stream GetImage();
        string GetTextLadeBild();
        /// <summary>
        /// True when the supplier has drawn the whole canvas itself.
        /// </summary>
        bool SpecialPaintCanvas(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage);
        void PostDrawImage(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage);
        void PostProcessImage(ref SKImage img);
        SKPaint GetSKPaintForDrawImage();
        void OnZoomChanged();
    }
}
