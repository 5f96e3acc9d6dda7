// Stand-in for SkiaSharp.Views.Forms (SKCanvasView, SKPaintSurfaceEventArgs, colour conversion).
// No native view: InvalidateSurface draws for real with SkiaSharp onto an off-screen raster surface of the
// view's size in pixels (Width/Height, else WidthRequest/HeightRequest, else 100; times Device.Info.ScalingFactor).
// The last drawing stays available as Snapshot (an SKImage) for a host that shows or saves it.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) { Surface = surface; Info = info; }
        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public SKSize CanvasSize { get; private set; }

        /// <summary>The picture the last InvalidateSurface drew.</summary>
        public SKImage Snapshot { get; private set; }

        public void InvalidateSurface()
        {
            double w = Width > 0 ? Width : WidthRequest > 0 ? WidthRequest : 100;
            double h = Height > 0 ? Height : HeightRequest > 0 ? HeightRequest : 100;
            double scale = Device.Info.ScalingFactor;
            var info = new SKImageInfo(Math.Max(1, (int)(w * scale)), Math.Max(1, (int)(h * scale)));
            CanvasSize = new SKSize(info.Width, info.Height);
            using (var surface = SKSurface.Create(info))
            {
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
                Snapshot?.Dispose();
                Snapshot = surface.Snapshot();
            }
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width > 0 && height > 0)
                InvalidateSurface();
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));

        static byte ToByte(double v) => (byte)Math.Round(Math.Clamp(v, 0, 1) * 255);
    }
}
