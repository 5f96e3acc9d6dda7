/*
 * Adapts one PreviewInterneMailFotoImage to IPageShowImages. It reports a single image at index 0
 * and forwards the image stream and the heading label to the preview. Button, zoom, modification
 * and post-processing hooks do nothing, and GetSKPaintForDrawImage returns null.
 */
using PelbeRen.InterneMail.Pages;
using ObbeNex.Controls;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.IO;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Base
{
  internal class PageShowImagesHelper : IPageShowImages
  {
    private PreviewInterneMailFotoImage m_Parent;

    internal PageShowImagesHelper(PreviewInterneMailFotoImage _Parent)
    {
      m_Parent = _Parent;
    }

    public int GetCurIndex() => 0;

    public Stream GetImage() => m_Parent.GetImage();

    /// <summary>
    /// The count of 1 and the fixed index 0 go together, so there is no second image to step to.
    /// </summary>
    public int GetImageCount() => 1;

    public string GetTextLadeBild() => "Lade Bild";

    public Label GetUeberschriftLabel() => m_Parent.GetUeberschriftLabel();

    public void OnButtonClicked(bool bIncr) { }

    public void OnZoomChanged() { }

    public void SetModified(bool bModified = true) { }

    public virtual bool SpecialPaintCanvas(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
    {
      return false;
    }
    public virtual void PostDrawImage(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage) { }

    public void PostProcessImage(ref SKImage img) { }

    public SKPaint GetSKPaintForDrawImage()
    {
      return null;
    }
  }
}
