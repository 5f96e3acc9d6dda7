/*
 * Builds the tabs of the form-filling page that show the form's template file, stored in an
 * app-data subdirectory under the form's file name. The image tab loads the file in the background
 * (InitDataBk), then UpdateUI adds the page line and image, shows the current page and updates the
 * page line. Over each page, RenderedFrom_ImagePage draws the frames of the form items on that
 * page and lets the user pan by dragging. A tap finds the item under the finger, outlines it in
 * violet for 250 ms, and calls the item's OnClick if the page's OnPreChangeItem agrees. The web
 * view tabs show the file as a PDF instead, and the form variant adds a read-only hint on iOS.
 */
using PelbeRen.ZeitmgmtBase.XMLElement;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Gestures;
using ObbeNex.PDF;
using ObbeNex.Pages;
using PlattformSpecific;
using PlattformSpecific.PDF;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LibAuftrag.MobilFormular
{
    /// <summary>
    /// Shared by all tabs here: each works on the file path m_FileFullname and fills the stack
    /// layout m_MainParentCtrl.
    /// </summary>
    abstract class CTabHeaderCtrlItem_ImagesRenderedFrom_Base : CTabHeaderCtrlItem
    {
        protected PageFormularAusfuellen m_Parent;
        protected string m_FileFullname;
        protected StackLayout m_MainParentCtrl;

        internal CTabHeaderCtrlItem_ImagesRenderedFrom_Base(string Title, string SubDir, string Extension, PageFormularAusfuellen _Parent) : base(Title, "")
        {
            m_Parent = _Parent;

            // Example: a form file name "Abnahme" with Extension "pdf" gives the file Abnahme.pdf
            // in subdirectory SubDir of the app data.
            MFFSFile flFile = CFileSystem.CreateSubdirectory(MFFSFileSystem.Current.AppData, SubDir).GetFile(m_Parent.m_Doc.m_Formular.m_XmlFName.Value + "." + Extension);
            m_FileFullname = flFile.FullName;

            m_Content = new StackLayout()
            {
                BackgroundColor = CColors.m_ColorWindowBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // The same object as m_Content, typed as StackLayout so that subclasses can add
            // children to it.
            m_MainParentCtrl = (StackLayout)m_Content;
        }
    }

    #region Show Images - Vorlage als Hintergrund
    class RenderedFrom_ImagePage : ImageWithZoom
    {
        private PageShowImagesRenderedFrom_ImagePages m_Parent;
        private PageFormularAusfuellen m_Page;

        public RenderedFrom_ImagePage(PageFormularAusfuellen _Page, PageShowImagesRenderedFrom_ImagePages _Parent) : base(_Parent)
        {
            m_Parent = _Parent;
            m_Page = _Page;
        }

        /// <summary>
        /// When the file could not be opened, the view gets an error text and no image, so nothing
        /// is rendered.
        /// </summary>
        public override void GetData(out string Fehlermeldung, out SKImage Image)
        {
            if (!m_Parent.m_bOpened)
            {
                Fehlermeldung = "Datei wurde nicht geöffnet.";
                Image = null;
                return;
            }
            base.GetData(out Fehlermeldung, out Image);
        }

        /// <summary>
        /// Set only during the short outline after a tap on an item; null otherwise.
        /// </summary>
        CPDFMobilFormularItemBase ShowAsBestItem = null;
        protected override void SkiaCtrl_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            // The base painting of the page image runs only while no item is outlined; the frames
            // below are drawn in both cases.
            if (ShowAsBestItem == null)
            {
                base.SkiaCtrl_PaintSurface(sender, args);
            }

            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;

            if (m_Image != null && info.Height > 0)
            {
                // Stroke widths grow with the display density, so frames look equally thick on
                // dense screens.
                float extraDPi = (float)(2 * COSDesignHelper.m_Density);
                if (ShowAsBestItem != null)
                {
                    var rc = ShowAsBestItem.m_Rect;
                    var ptTL = ConvertFromPixel_RelToDrawImage(new SKPoint(rc.Left, rc.Top));
                    var ptBR = ConvertFromPixel_RelToDrawImage(new SKPoint(rc.Right, rc.Bottom));
                    var rcDraw = new SKRect(ptTL.X, ptTL.Y, ptBR.X, ptBR.Y);
                    var paintRect0 = new SKPaint
                    {
                        Style = SKPaintStyle.Stroke,
                        StrokeCap = SKStrokeCap.Round,
                        StrokeJoin = SKStrokeJoin.Round,
                        Color = CColors.m_GetVioletColor.ToSKColor(),
                        StrokeWidth = 2 * extraDPi,
                    };
                    canvas.DrawRect(rcDraw, paintRect0);
                }

                var paintRect = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeJoin = SKStrokeJoin.Round,
                    Color = m_Page.GetColorRahmenEditItems(),
                    StrokeWidth = extraDPi,
                };

                foreach (var item in m_Page.m_Doc.m_FormularItemArray.m_List)
                {
                    // Page numbers of items are compared with the zero-based current page index,
                    // so only items of the shown page are drawn.
                    if (item.m_XmlPageNr.Value == m_Parent.m_CurIndex)
                    {
                        var rc = item.m_Rect;
                        var ptTL = ConvertFromPixel_RelToDrawImage(new SKPoint(rc.Left, rc.Top));
                        var ptBR = ConvertFromPixel_RelToDrawImage(new SKPoint(rc.Right, rc.Bottom));
                        var rcDraw = new SKRect(ptTL.X, ptTL.Y, ptBR.X, ptBR.Y);

                        // The item's drawing zoom is the fit factor of the rendered page times the
                        // user's zoom. Example: factor 0.4 at zoom 2 draws with 0.8.
                        double dCurrentButtonZoom = m_Parent.m_InitialZoom * this.m_CurrentZoom;
                        item.Draw(dCurrentButtonZoom, m_Page, canvas, rcDraw, paintRect);
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens on touch-down; the item is chosen only when the tap is done.
        /// </summary>
        protected override void OnNewTouchAction_Select_Enter(Point Location)
        {
        }

        Point m_StartTranslation;
        protected override void OnNewTouchAction_Move_Enter(Point Location)
        {
            // The translation at the start of a drag is kept so that a cancelled drag can return
            // to it.
            m_StartTranslation = new Point(m_TranslationX, m_TranslationY);
        }
        protected override void OnNewTouchAction_Move_Cancel()
        {
            m_TranslationX = m_StartTranslation.X; m_TranslationY = m_StartTranslation.Y;
            InvalidateSurface();
        }
        protected override void OnNewTouchAction_Move_Done()
        {
            base.OnNewTouchAction_Move_Done();
        }
        protected override void OnNewTouchAction_Moved(CSkiaTouchInformation Info)
        {
            // The offset is added to the start translation, not to the current one, since the
            // touch deltas count from the start of the drag.
            m_TranslationX = m_StartTranslation.X + Info.m_DX * m_DPIFaktor;
            m_TranslationY = m_StartTranslation.Y + Info.m_DY * m_DPIFaktor;
            InvalidateSurface();
        }

        /// <summary>
        /// Returns the item on the current page whose frame holds the touch point, or null. Later
        /// items in the list are tested first, so they win where frames overlap.
        /// </summary>
        private CPDFMobilFormularItemBase FindBestItem(Point Location)
        {
            var pt = ConvertToPixel_RelToImage(Location);
            // The first pass uses the exact frame; each of the four further passes widens every
            // frame a little more, so a tap just beside a small item still hits it.
            for (int iTry = 0; iTry <= 4; iTry++)
            {
                for (int i = m_Page.m_Doc.m_FormularItemArray.m_List.Count - 1; i >= 0; i--)
                {
                    var item = m_Page.m_Doc.m_FormularItemArray.m_List[i];
                    if (item.m_XmlPageNr.Value == m_Parent.m_CurIndex)
                    {
                        var rc = item.m_Rect;
                        if (iTry > 0)
                        {
                            if (m_Image == null || m_Image.Width <= 0 || m_Image.Height <= 0)
                            {
                                return null;
                            }
                            // The widening is iTry quarters of the font size divided by the image
                            // size. Example: font 40 px, image width 800 and iTry 2 give 2 × (40 /
                            // 800) / 4 = 0.025 on each side horizontally.
                            rc.Inflate(new SKSize(iTry * (m_FontSizeInPixel / m_Image.Width) / 4f, iTry * (m_FontSizeInPixel / m_Image.Height) / 4f));
                        }
                        if (rc.Contains(pt))
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        protected override async void OnNewTouchAction_Select_Done(Point Location)
        {
            var BestItem = FindBestItem(Location);
            if (BestItem != null)
            {
                ShowAsBestItem = BestItem;
                InvalidateSurface();
                // The outline is drawn first and kept for 250 ms before the item's action runs, so
                // the user sees which item was hit.
                await Task.Delay(TimeSpan.FromMilliseconds(250));
                ShowAsBestItem = null;

                // The page may refuse the change (OnPreChangeItem false); the view is redrawn
                // either way to remove the outline.
                if (await m_Page.OnPreChangeItem(BestItem))
                {
                    BestItem.OnClick(this, m_Page);
                }
                InvalidateSurface();
            }
        }

    }
    
    class PageShowImagesRenderedFrom_ImagePages : PageShowImagesRenderedFromPDF
    {
        private PageFormularAusfuellen m_Page;
        public PageShowImagesRenderedFrom_ImagePages(PageFormularAusfuellen _Page, IPDF_ImagePages _ImagePages, string _Filename, string _ShowName = null) : base(_ImagePages, _Filename, _ShowName)
        {
            m_Page = _Page;
            // The image view is created here because AddContentNow places m_Image into the layout
            // and does not create it.
            m_Image = new RenderedFrom_ImagePage(_Page, this);
        }

        public override Label GetUeberschriftLabel()
        {
            return m_Page?.GetUeberschriftLabel();
        }

        public override System.IO.Stream GetImage()
        {
            var ret = base.GetImage();
            // The base set m_InitialZoom from a render size that already includes the current
            // zoom; dividing by that zoom stores the factor for zoom 1. Drawing multiplies it by
            // the zoom again. Example: factor 0.8 at zoom 2 is stored as 0.4.
            m_InitialZoom /= m_Image.m_CurrentZoom; // wenn hineingezoomt, brauch ich weniger Zoom beim drucken
            return ret;
        }
    }

    class CTabHeaderCtrlItem_ImagesRenderedFrom_ImagePages : CTabHeaderCtrlItem_ImagesRenderedFrom_Base
    {
        protected PageShowImagesRenderedFrom_ImagePages m_Page;

        internal CTabHeaderCtrlItem_ImagesRenderedFrom_ImagePages(IPDF_ImagePages ImagePages, string title, string SubDir, string Extension, PageFormularAusfuellen _Parent) : base(title, SubDir, Extension, _Parent)
        {
            m_Page = new PageShowImagesRenderedFrom_ImagePages(m_Parent, ImagePages, m_FileFullname);
        }

        /// <summary>
        /// The file is opened in the background only on the first entry into the tab; entering it
        /// again reuses what was loaded.
        /// </summary>
        public override bool NeedsDataProcessingInBackground_ReEnterTab()
        {
            return false;
        }

        public override bool NeedsDataProcessingInBackground()
        {
            return true;
        }

        public override void InitDataBk()
        {
            // Opening the file may block; page count and current page are set here before UpdateUI
            // reads them.
            m_Page.LadeDatenNow();
        }

        public override void UpdateUI()
        {
            // The layout must come first: showing the page needs m_Image in place, and the page
            // line needs its label and buttons.
            m_Page.AddContentNow(m_MainParentCtrl);
            m_Page.ShowDataImmediate();
            m_Page.UpdateLayout();
            m_Page.UpdateCurPage();
        }
    }

    /// <summary>
    /// Shows the form's file as a PDF in a web view inside a tab titled "PDF".
    /// </summary>
    class CTabHeaderCtrlItem_PDF_WebView : CTabHeaderCtrlItem_ImagesRenderedFrom_Base
    {
        protected ObbeNex.PDF.PageShowImagesViaWebView m_Page;

        internal CTabHeaderCtrlItem_PDF_WebView(IPDF_ShowPDF ShowPDF, string SubDir, string Extension, PageFormularAusfuellen _Parent) : base("PDF", SubDir, Extension, _Parent)
        {
            m_Page = new ObbeNex.PDF.PageShowImagesViaWebView(ShowPDF, m_FileFullname);
        }

        public override void UpdateUI()
        {
            m_Page.AddContentNow(m_MainParentCtrl);
            m_Page.ShowDataImmediate();
            m_Page.UpdateLayout();
        }
    }
    class CTabHeaderCtrlItem_PDFFormular_WebView : CTabHeaderCtrlItem_PDF_WebView
    {
        internal CTabHeaderCtrlItem_PDFFormular_WebView(IPDF_ShowPDF ShowPDF, string SubDir, string Extension, PageFormularAusfuellen _Parent) : base(ShowPDF, SubDir, Extension, _Parent)
        {
        }

        public override void UpdateUI()
        {
            // On iOS the hint labels are added before the web view, so they appear above it.
            if (Device.RuntimePlatform == Device.iOS)
            {
                m_MainParentCtrl.Children.Add(CCommon.CreateTextLabel("Hinweis:"));
                m_MainParentCtrl.Children.Add(CCommon.CreateTextLabel("Unter iOS können PDFs nicht direkt ausgefüllt werden."));
                m_MainParentCtrl.Children.Add(CCommon.CreateTextLabel("Diese Ansicht dient nur als Hilfe für bessere Lesbarkeit."));
            }
            base.UpdateUI();
        }
    }
    #endregion

}
