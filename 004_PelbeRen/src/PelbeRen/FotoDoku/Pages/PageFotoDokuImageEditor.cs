/*
 * Shows one part's photo in a zoomable Skia image control. When the calling view is an editing
 * view, finger strokes draw marking paths in picture coordinates. The control starts from new path
 * objects built from the part's stored markings. The part's own list is replaced only when OK is
 * pressed, which also marks the view as changed. Drawing, undo and the snapshot taken on OK all
 * access the path list under a lock on completedPaths. Through IPageShowImages the page hands the
 * control the photo's file stream; the other interface members are empty hooks.
 */
using System.Collections.Generic;
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Gestures;
using ObbeNex.Pages;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.XmlElement;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace PelbeRen.FotoDoku.Pages
{
    /// <summary>
    /// Shows the photo of a part with its markings. From an editing page, a finger draws red
    /// markings on the photo (in picture pixels); "Rückgängig" removes the last one and "OK" stores
    /// them in the part. From a read-only page the photo can only be zoomed.
    /// </summary>
    public class PageFotoDokuImageEditor : PageBaseWithProgress, IPageShowImages
    {
        readonly CFotoDokuItemBaseView m_View;
        readonly XmlElement_FotoDoku_SingleItem m_SingleItem;
        readonly CImageMarkierung m_Image;

        class CImageMarkierung : ImageWithZoom
        {
            CDrawingObjectPath m_Current;

            public CImageMarkierung(IPageShowImages _Parent, List<CDrawingObjectPath> Markierungen, bool bZeichnen) : base(_Parent)
            {
                // New path objects are built from the stored ones, and the part's list is only
                // touched again in OnOk.
                foreach (var p in Markierungen)
                    completedPaths.Add(new CDrawingObjectPath(p));
                m_bZeichnen = bZeichnen;
            }

            readonly bool m_bZeichnen;

            public List<CDrawingObjectPath> GetMarkierungen()
            {
                // Returns a new list, so the caller keeps a snapshot that later touches do not
                // change.
                lock (completedPaths)
                    return new List<CDrawingObjectPath>(completedPaths);
            }

            public void EntferneLetzte()
            {
                lock (completedPaths)
                {
                    // On an empty list undo does nothing, but the surface is still repainted.
                    if (completedPaths.Count > 0)
                        completedPaths.RemoveAt(completedPaths.Count - 1);
                }
                InvalidateSurface();
            }

            SKPoint ToBild(Point Location)
            {
                // The draw rectangle is where the scaled picture sits on the canvas, and f is its
                // scale. Example: a picture 2000 pixels wide drawn 500 wide starting at left 20
                // gives f = 0.25, so a touch at x = 120 maps to (120 - 20) / 0.25 = 400. The same
                // f is used for y.
                SKRect rc = GetDrawRect(CanvasSize.Width, CanvasSize.Height);
                float f = rc.Width / m_Image.Width;
                return new SKPoint((float)(Location.X - rc.Left) / f, (float)(Location.Y - rc.Top) / f);
            }

            protected override void OnNewTouchAction_Move_Enter(Point Location)
            {
                // Without drawing rights, or before the picture is loaded, the touch goes to the
                // base class for zooming and panning.
                if (!m_bZeichnen || m_Image == null)
                {
                    base.OnNewTouchAction_Move_Enter(Location);
                    return;
                }
                // The path is added to the list when the stroke starts, so it is painted while it
                // is being drawn.
                m_Current = new CDrawingObjectPath(true);
                m_Current.AddPoint(ToBild(Location));
                lock (completedPaths)
                    completedPaths.Add(m_Current);
            }

            protected override void OnNewTouchAction_Moved(CSkiaTouchInformation Info)
            {
                // A null m_Current means this gesture did not start a marking, so it stays with
                // the base class.
                if (m_Current == null)
                {
                    base.OnNewTouchAction_Moved(Info);
                    return;
                }
                lock (completedPaths)
                    m_Current.AddPoint(ToBild(Info.m_CurrentLocation));
                InvalidateSurface();
            }

            protected override void OnNewTouchAction_Move_Done()
            {
                // The finished path remains in the list; only the reference to the current stroke
                // is dropped.
                m_Current = null;
            }

            protected override void OnNewTouchAction_Move_Cancel()
            {
                if (m_Current == null)
                {
                    base.OnNewTouchAction_Move_Cancel();
                    return;
                }
                // A cancelled stroke is removed, so an interrupted gesture leaves no marking
                // behind.
                lock (completedPaths)
                    completedPaths.Remove(m_Current);
                m_Current = null;
                InvalidateSurface();
            }
        }

        public PageFotoDokuImageEditor(CFotoDokuItemBaseView _View, XmlElement_FotoDoku_SingleItem _SingleItem)
        {
            m_View = _View;
            m_SingleItem = _SingleItem;
            // Drawing is enabled only when the view is an editing view; the title and buttons use
            // the same check.
            m_Image = new CImageMarkierung(this, m_SingleItem.m_Markierungen, m_View is CFotoDokuItemView_BearbeitenBase)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
        }

        public override string GetPageTitle()
        {
            return m_View is CFotoDokuItemView_BearbeitenBase ? "Bearbeite Bild" : "Bild";
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            base.AddContent(bIsHoriz, Parent);
            Parent.Children.Add(m_Image);
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            if (m_View is CFotoDokuItemView_BearbeitenBase)
            {
                AddShortcutTextButton("Rückgängig", m_Image.EntferneLetzte);
                AddShortcutTextButton("OK", OnOk);
            }
        }

        async void OnOk()
        {
            // Replaces the part's markings rather than appending to them. The cast holds because
            // the OK button is only added for editing views.
            m_SingleItem.m_Markierungen.Clear();
            m_SingleItem.m_Markierungen.AddRange(m_Image.GetMarkierungen());
            ((CFotoDokuItemView_BearbeitenBase)m_View).SetModified();
            await CloseNow();
        }

        #region IPageShowImages
        public Stream GetImage()
        {
            MFFSFile File = MFFSFileSystem.GetFile(m_SingleItem.m_ImageFilename);
            // If the photo file is missing, null is returned instead of a stream.
            return File.Exists ? File.OpenRead() : null;
        }

        public string GetTextLadeBild()
        {
            return "Lade Bild";
        }

        public bool SpecialPaintCanvas(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
        {
            return false;
        }

        public void PostDrawImage(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
        {
        }

        public void PostProcessImage(ref SKImage img)
        {
        }

        public SKPaint GetSKPaintForDrawImage()
        {
            return null;
        }

        public void OnZoomChanged()
        {
        }
        #endregion
    }
}
