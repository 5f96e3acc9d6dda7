using System;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Gestures;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// Shows the picture of an IPageShowImages fitted into the canvas. The picture is loaded in the
    /// background on first paint (and again after the binding context changes). Outside preview mode
    /// a drag pans and a tap switches between fitted and zoomed view.
    /// </summary>
    public partial class ImageWithZoom : SKCanvasViewWithTouch
    {
        public const double ZoomFaktor = 2.5;
        protected IPageShowImages m_Parent;
        public SKImage m_Image;
        public double m_CurrentZoom = 1;
        public double m_TranslationX, m_TranslationY;
        /// <summary>The colour around and behind the picture.</summary>
        public Color m_BkColor = CColors.m_ColorWindowBackground;
        protected bool m_bPreviewMode;
        bool m_bLoading, m_bLoadDone;
        Point m_StartTranslation;

        public ImageWithZoom(IPageShowImages _Parent)
        {
            m_Parent = _Parent;
            PaintSurface += SkiaCtrl_PaintSurface;
        }

        public void SetParent(IPageShowImages _Parent)
        {
            m_Parent = _Parent;
        }

        /// <summary>
        /// Thumbnail use: no zooming or panning, so taps reach the view's gesture recognizers.
        /// </summary>
        public void ActivatePreviewMode()
        {
            m_bPreviewMode = true;
            Effects.Remove(m_TouchEffect);
        }

        /// <summary>
        /// The largest rectangle with the aspect ratio of Src that fits into Dst, placed at Dst's
        /// top-left corner. An empty Src gives an empty rectangle.
        /// </summary>
        public static SKRect GetKorrektRect(SKSize Src, SKRect Dst)
        {
            if (Src.Width <= 0 || Src.Height <= 0)
                return new SKRect(Dst.Left, Dst.Top, Dst.Left, Dst.Top);
            float f = Math.Min(Dst.Width / Src.Width, Dst.Height / Src.Height);
            return SKRect.Create(Dst.Left, Dst.Top, Src.Width * f, Src.Height * f);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            m_Image = null;
            m_bLoadDone = false;
            m_CurrentZoom = 1;
            m_TranslationX = m_TranslationY = 0;
            InvalidateSurface();
        }

        async void StartLoadImage()
        {
            if (m_Parent == null || m_bLoading) return;
            m_bLoading = true;
            var cts = CActiveImageWithZoomTasks.Register();
            SKImage img = null;
            try
            {
                Stream stream = m_Parent.GetImage();
                if (stream != null)
                {
                    img = await Task.Run(() =>
                    {
                        using (stream) return SKImage.FromEncodedData(stream);
                    }, cts.Token);
                }
                if (img != null) m_Parent.PostProcessImage(ref img);
            }
            catch (Exception)
            {
                img = null;
            }
            finally
            {
                CActiveImageWithZoomTasks.Unregister(cts);
                m_bLoading = false;
            }
            if (cts.IsCancellationRequested)
            {
                img?.Dispose();
                return;
            }
            m_Image = img;
            m_bLoadDone = true;
            InvalidateSurface();
        }

        /// <summary>
        /// The picture to draw (loaded on first use), or instead the text to show: the loading
        /// text while it loads, nothing when there is no picture.
        /// </summary>
        public virtual void GetData(out string Fehlermeldung, out SKImage Image)
        {
            Image = m_Image;
            Fehlermeldung = null;
            if (m_Image != null || m_Parent == null)
                return;
            if (!m_bLoadDone) StartLoadImage();
            if (m_bLoading)
                Fehlermeldung = m_Parent.GetTextLadeBild();
        }

        protected virtual void SkiaCtrl_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear(m_BkColor.ToSKColor());
            if (m_Parent == null) return;
            if (m_Parent.SpecialPaintCanvas(args, this)) return;
            GetData(out string Fehlermeldung, out SKImage Image);
            if (Image == null)
            {
                if (!string.IsNullOrEmpty(Fehlermeldung))
                {
                    using (var paint = new SKPaint { Color = CColors.m_ColorForeground.ToSKColor(), TextSize = (float)(14 * COSDesignHelper.m_Density), IsAntialias = true })
                        canvas.DrawText(Fehlermeldung, 4, paint.TextSize + 4, paint);
                }
                return;
            }
            canvas.DrawImage(Image, GetDrawRect(args.Info.Width, args.Info.Height), m_Parent.GetSKPaintForDrawImage());
            lock (completedPaths)
                DrawMarkierungen(canvas, completedPaths, GetDrawRect(args.Info.Width, args.Info.Height), new SKSize(Image.Width, Image.Height));
            m_Parent.PostDrawImage(args, this);
        }

        /// <summary>
        /// The fitted picture, centred, scaled by the zoom around the canvas centre and shifted by
        /// the pan.
        /// </summary>
        public SKRect GetDrawRect(float Width, float Height)
        {
            SKRect rc = GetKorrektRect(new SKSize(m_Image.Width, m_Image.Height), new SKRect(0, 0, Width, Height));
            float w = (float)(rc.Width * m_CurrentZoom), h = (float)(rc.Height * m_CurrentZoom);
            float x = (Width - w) / 2 + (float)m_TranslationX, y = (Height - h) / 2 + (float)m_TranslationY;
            return SKRect.Create(x, y, w, h);
        }

        /// <summary>The size of W x H fitted into MaxW x MaxH with its aspect ratio kept.</summary>
        public static void GetKorrektSize(double W, double H, double MaxW, double MaxH, out double Width, out double Height)
        {
            SKRect rc = GetKorrektRect(new SKSize((float)W, (float)H), new SKRect(0, 0, (float)MaxW, (float)MaxH));
            Width = rc.Width;
            Height = rc.Height;
        }

        /// <summary>Canvas pixels per unit of the view (touch positions come in view units).</summary>
        protected double m_DPIFaktor => Width > 0 && CanvasSize.Width > 0 ? CanvasSize.Width / Width : 1;

        /// <summary>The default text height in canvas pixels.</summary>
        protected float m_FontSizeInPixel => (float)(CCommon.DefaultCtrlFontSize * COSDesignHelper.m_Density);

        /// <summary>A point relative to the picture (0..1 across and down) in canvas pixels of the drawn picture.</summary>
        protected SKPoint ConvertFromPixel_RelToDrawImage(SKPoint RelPoint)
        {
            if (m_Image == null)
                return RelPoint;
            SKRect rc = GetDrawRect(CanvasSize.Width, CanvasSize.Height);
            return new SKPoint(rc.Left + RelPoint.X * rc.Width, rc.Top + RelPoint.Y * rc.Height);
        }

        /// <summary>A touch position (canvas pixels, as TouchEffectSkia hands them) relative to the drawn picture (0..1 across and down).</summary>
        protected SKPoint ConvertToPixel_RelToImage(Point Location)
        {
            if (m_Image == null)
                return new SKPoint(-1, -1);
            SKRect rc = GetDrawRect(CanvasSize.Width, CanvasSize.Height);
            float x = (float)Location.X, y = (float)Location.Y;
            return new SKPoint((x - rc.Left) / rc.Width, (y - rc.Top) / rc.Height);
        }

        protected override void OnNewTouchAction_Move_Enter(Point Location)
        {
            m_StartTranslation = new Point(m_TranslationX, m_TranslationY);
        }

        protected override void OnNewTouchAction_Moved(CSkiaTouchInformation Info)
        {
            m_TranslationX = m_StartTranslation.X + Info.m_DX;
            m_TranslationY = m_StartTranslation.Y + Info.m_DY;
            InvalidateSurface();
        }

        protected override void OnNewTouchAction_Move_Cancel()
        {
            m_TranslationX = m_StartTranslation.X;
            m_TranslationY = m_StartTranslation.Y;
            InvalidateSurface();
        }

        protected override void OnNewTouchAction_Select_Done(Point Location)
        {
            m_CurrentZoom = (m_CurrentZoom > 1) ? 1 : ZoomFaktor;
            m_TranslationX = m_TranslationY = 0;
            m_Parent?.OnZoomChanged();
            InvalidateSurface();
        }
    }
}
