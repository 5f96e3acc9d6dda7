/*
 * Skia canvas that captures a handwritten signature as a list of point paths and draws it inside a
 * rounded frame. A touch enter starts a path, moves add points spaced at least m_MinDrawDistance
 * apart, and a finished move commits the path to m_NeueUnterschrift. A select-done commits a small
 * closed square instead. A source signature passed in is scaled to fit, centred and merged into
 * the new list on the first draw that shows strokes. While no stroke exists, a centred hint text
 * is drawn instead, and each commit fires the optional change callback.
 */
using ObbeNex.Gestures;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace ObbeNex.Base
{
    public class CSignaturView : SKCanvasViewWithTouch
    {
        /// <summary>
        /// The stroke being drawn; it is null when no touch is in progress.
        /// </summary>
        public CDrawingObjectPath m_CurrentDrawingObjectPath = null;
        /// <summary>
        /// Both values scale with screen density; for example, density 2 gives a 6 px minimum step
        /// and a 4 px stroke width.
        /// </summary>
        float m_MinDrawDistance = 0;
        /// <summary>
        /// Set once the source signature has been fitted, so it is merged into the new list only
        /// once.
        /// </summary>
        bool m_bEingepassterSrcPath = false;
        public SKColor m_ClrRahmen = CColors.m_MFBlau.ToSKColor();
        public CXmlElementDrawingObjectPathList m_NeueUnterschrift = new CXmlElementDrawingObjectPathList("","",true);
        CXmlElementDrawingObjectPathList m_SrcUnterschrift = null;
        float PixelWidth = 0;
        event Action m_OnChanged;
        public CSignaturView()
        {
            m_MinDrawDistance = (float)(3 * COSDesignHelper.m_Density);
            PixelWidth = (float)(2 * COSDesignHelper.m_Density);
            HeightRequest = 160;
            PaintSurface += SkiaCtrl_PaintSurface;
        }

        public CSignaturView(Action act) : this()
        {
            m_OnChanged += act;
        }

        public CSignaturView(CXmlElementDrawingObjectPathList _Unterschrift) : this()
        {
            m_SrcUnterschrift = _Unterschrift;
        }

        /// <summary>
        /// Diese Methode wird bei jedem neuzeichnen aufgerufen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void SkiaCtrl_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;

            canvas.Clear(CColors.m_ColorWindowBackground.ToSKColor());


            Draw(canvas, new SKRect(0, 0, info.Width, info.Height), CColors.m_ColorForeground);
        }
        public void Draw(SKCanvas canvas, SKRect rc, Xamarin.Forms.Color ClrStroke)
        {
            SKPaint paintStroke = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = ClrStroke.ToSKColor(),
                StrokeWidth = PixelWidth,
                IsAntialias = true
            };

            bool bHinweisGezeichnet = false;
            // The hint appears only when there is no stroke in progress, no committed stroke and
            // no non-empty source signature.
            if (m_CurrentDrawingObjectPath == null && m_NeueUnterschrift.GetList().Count == 0)
                if (m_SrcUnterschrift == null || m_SrcUnterschrift.GetList().Count == 0)
                {
                    String txt =  "hier unterschreiben";
                    SKPaint PaintText = new SKPaint
                    {
                        Style = SKPaintStyle.Fill,
                        Color = ClrStroke.ToSKColor(),
                        TextSize = (float)(COSDesignHelper.m_Density * 14),
                        IsAntialias = true
                    };
                    SKRect textBounds = new SKRect();
                    // Shrinks the font until the text fits the rectangle or the size reaches 6.
                    // Example: text 300 wide in a rectangle 200 wide at size 28 gives a ratio of
                    // 1.5, so the size drops by 0.5*28=14 to 14; each step is at least 1.
                    while (PaintText.TextSize > 6)
                    {
                        PaintText.MeasureText(txt, ref textBounds);

                        float xRatio = textBounds.Width / rc.Width;
                        float yRatio = textBounds.Height / rc.Height;

                        float ratio = Math.Max(xRatio, yRatio);
                        if (ratio <= 1)
                            break;
                        float dif = (ratio - 1) * PaintText.TextSize;
                        PaintText.TextSize -= Math.Max(1, dif);
                    }
                    // Subtracting the measured bounds' centre allows for the glyph origin, so the
                    // text box itself ends up centred.
                    var xText = rc.MidX - textBounds.MidX;
                    var yText = rc.MidY - textBounds.MidY;

                    canvas.DrawText(txt, xText, yText, PaintText);
                    bHinweisGezeichnet = true;
                }

            if (!bHinweisGezeichnet)
            {
                if (m_SrcUnterschrift != null && !m_bEingepassterSrcPath)
                {
                    List<CDrawingObjectPath> ListToCorrekt = new List<CDrawingObjectPath>();
                    foreach (var pathEntry in m_SrcUnterschrift.GetList())
                        ListToCorrekt.Add(new CDrawingObjectPath(pathEntry));
                    Einpassen(ListToCorrekt, rc.Width, rc.Height);
                    m_bEingepassterSrcPath = true;

                    // Fitted source paths join the new signature, so they are redrawn and kept
                    // along with later strokes.
                    m_NeueUnterschrift.GetList().AddRange(ListToCorrekt);
                }




                // Points are stored relative to rc and are shifted by its top-left corner when
                // drawn.
                foreach (CDrawingObjectPath Unterschrift in m_NeueUnterschrift.GetList())
                {
                    DrawPoints(canvas, rc.Left, rc.Top, Unterschrift.m_Points, paintStroke);
                }
                if (m_CurrentDrawingObjectPath != null)
                    DrawPoints(canvas, rc.Left, rc.Top, m_CurrentDrawingObjectPath.m_Points, paintStroke);
            }

            // The frame reuses the stroke paint in the frame colour and is drawn last, on top of
            // the strokes.
            paintStroke.Color = m_ClrRahmen;
            float Round = (float)(COSDesignHelper.m_Density * 5);
            CObject.TraceDebug("rc {0} {1} {2} {3}", rc.Left, rc.Top, rc.Right, rc.Bottom);
            canvas.DrawRoundRect(rc.Left, rc.Top, rc.Width, rc.Height, Round, Round, paintStroke);
        }
        void DrawPoints(SKCanvas canvas, float OffsetX, float OffsetY, List<SKPoint> _Points, SKPaint PaintStroke)
        {
            // Polygon mode joins consecutive points with line segments.
            List<SKPoint> Points = new List<SKPoint>();
            foreach (SKPoint pt in _Points)
                Points.Add(new SKPoint(OffsetX + pt.X, OffsetY + pt.Y));
            StringBuilder bla = new StringBuilder("");
            foreach (SKPoint pt in Points)
                bla.AppendFormat("({0} {1}) ", pt.X, pt.Y);
            CObject.TraceDebug("{0}", bla.ToString());
            canvas.DrawPoints(SKPointMode.Polygon, Points.ToArray(), PaintStroke);
        }
        /// <summary>
        /// Scales all paths uniformly into the view, less a margin of three stroke widths, and
        /// centres them. It builds the union bounding box, takes the target rectangle from
        /// GetKorrektRect, shifts it by half the leftover space, and maps each point as (p - bounds
        /// origin) * factor. Bounds 100 by 50 with a 200 by 80 target give factors 2 and 1.6, so
        /// 1.6 is used.
        /// </summary>
        void Einpassen(List<CDrawingObjectPath> PathList, float Width, float Height)
        {
            SKRect bounds = new SKRect();
            bool bFirst = true;
            foreach (CDrawingObjectPath Path in PathList)
            {
                foreach (SKPoint pt in Path.m_Points)
                    AddToBounds(ref bounds, pt, ref bFirst);
            }
            SKRect DstRelRect = ObbeNex.Controls.ImageWithZoom.GetKorrektRect(new SKSize(bounds.Width, bounds.Height), new SKRect(0, 0, Width - 3 * PixelWidth, Height - 3 * PixelWidth));
            DstRelRect.Offset((Width - DstRelRect.Width) / 2, (Height - DstRelRect.Height) / 2);
            float faktorW = DstRelRect.Width / bounds.Width;
            float faktorH = DstRelRect.Height / bounds.Height;
            float faktor = Math.Min(faktorW, faktorH);
            for (int iPath = 0; iPath < PathList.Count; iPath++)
            {
                CDrawingObjectPath Path = PathList[iPath];
                for (int iPoint = 0; iPoint < Path.m_Points.Count; iPoint++)
                {
                    SKPoint pt = Path.m_Points[iPoint];
                    pt.X = DstRelRect.Left + (pt.X - bounds.Left) * faktor;
                    pt.Y = DstRelRect.Top + (pt.Y - bounds.Top) * faktor;

                    // SKPoint is a struct, so the changed copy must be written back into the list.
                    Path.m_Points[iPoint] = pt;
                }
            }
        }
        /// <summary>
        /// The first point sets the box to a zero-size rectangle at that point; each later point
        /// only widens it.
        /// </summary>
        void AddToBounds(ref SKRect bounds, SKPoint p, ref bool bFirst)
        {
            if (bFirst)
            {
                bFirst = false;
                bounds.Left = bounds.Right = p.X;
                bounds.Top = bounds.Bottom = p.Y;
                return;
            }
            bounds.Left = Math.Min(bounds.Left, p.X);
            bounds.Top = Math.Min(bounds.Top, p.Y);
            bounds.Right = Math.Max(bounds.Right, p.X);
            bounds.Bottom = Math.Max(bounds.Bottom, p.Y);
        }
        /// <summary>
        /// Touch coordinates are used as drawing coordinates without any scaling.
        /// </summary>
        public SKPoint ConvertTouchToDraw(Point pt)
        {
            return new SKPoint((float)pt.X, (float)pt.Y);
        }
        protected override void OnNewTouchAction_Select_Enter(Xamarin.Forms.Point Location)
        {
            m_CurrentDrawingObjectPath = new CDrawingObjectPath(true);
            m_CurrentDrawingObjectPath.AddPoint(ConvertTouchToDraw(Location));
            InvalidateSurface();
        }
        /// <summary>
        /// On this event, the collected points are replaced by a closed square of side 2*DrawHalber
        /// (at least 2) around the release point. Example: an m_MinDrawDistance of 6 gives a
        /// DrawHalber of 1.5 and a 3 px square.
        /// </summary>
        protected override void OnNewTouchAction_Select_Done(Xamarin.Forms.Point Location)
        {
            if (m_CurrentDrawingObjectPath != null)
            {
                m_CurrentDrawingObjectPath.m_Points.Clear();
                var pt = ConvertTouchToDraw(Location);
                float DrawHalber = Math.Max(1, m_MinDrawDistance / 4);
                m_CurrentDrawingObjectPath.AddPoint(new SKPoint(pt.X - DrawHalber, pt.Y - DrawHalber));
                m_CurrentDrawingObjectPath.AddPoint(new SKPoint(pt.X + DrawHalber, pt.Y - DrawHalber));
                m_CurrentDrawingObjectPath.AddPoint(new SKPoint(pt.X + DrawHalber, pt.Y + DrawHalber));
                m_CurrentDrawingObjectPath.AddPoint(new SKPoint(pt.X - DrawHalber, pt.Y + DrawHalber));
                m_CurrentDrawingObjectPath.AddPoint(new SKPoint(pt.X - DrawHalber, pt.Y - DrawHalber));
                m_NeueUnterschrift.GetList().Add(m_CurrentDrawingObjectPath);
                m_CurrentDrawingObjectPath = null;
                InvalidateSurface();
                m_OnChanged?.Invoke();
            }
        }
        protected override void OnNewTouchAction_Moved(CSkiaTouchInformation Info)
        {
            if (m_CurrentDrawingObjectPath != null)
            {
                var pt = ConvertTouchToDraw(Info.m_CurrentLocation);
                // A new point is dropped only when it is closer than m_MinDrawDistance on both
                // axes; enough movement on either axis keeps it.
                if (m_CurrentDrawingObjectPath.m_Points.Count > 0)
                {
                    var ptNeu = pt;
                    var ptAlt = m_CurrentDrawingObjectPath.m_Points[m_CurrentDrawingObjectPath.m_Points.Count - 1];
                    if (Math.Abs(ptNeu.X - ptAlt.X) < m_MinDrawDistance && Math.Abs(ptNeu.Y - ptAlt.Y) < m_MinDrawDistance)
                        return;
                }
                m_CurrentDrawingObjectPath.AddPoint(pt);
            }
            InvalidateSurface();
        }
        /// <summary>
        /// Cancelling discards the stroke in progress without firing the change callback.
        /// </summary>
        protected override void OnNewTouchAction_Move_Cancel()
        {
            m_CurrentDrawingObjectPath = null;
            InvalidateSurface();
        }
        protected override void OnNewTouchAction_Move_Done()
        {
            if (m_CurrentDrawingObjectPath != null)
            {
                m_NeueUnterschrift.GetList().Add(m_CurrentDrawingObjectPath);
                m_CurrentDrawingObjectPath = null;
                InvalidateSurface();
                m_OnChanged?.Invoke();
            }
        }
    }
}
