using System.IO;
using ObbeNex.Base;
using ObbeNex.Controls;
using PlattformSpecific.PDF;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// Shows the pages of a document rendered as images (IPDF_ImagePages) one at a time in an
    /// ImageWithZoom, with a page line to step through them. m_InitialZoom is the factor that fits
    /// the current page's image into the render size.
    /// </summary>
    public class PageShowImagesRenderedFromPDF : IPageShowImages
    {
        const double RenderWidth = 1200, RenderHeight = 1700;
        protected IPDF_ImagePages m_ImagePages;
        protected string m_Filename, m_ShowName;
        public ImageWithZoom m_Image;
        public bool m_bOpened;
        public int m_CurIndex;
        public double m_InitialZoom = 1;
        uint m_PageCount;
        Label m_LblSeite;
        Button m_BtnZurueck, m_BtnWeiter;

        public PageShowImagesRenderedFromPDF(IPDF_ImagePages _ImagePages, string _Filename, string _ShowName = null)
        {
            m_ImagePages = _ImagePages;
            m_Filename = _Filename;
            m_ShowName = _ShowName ?? Path.GetFileName(_Filename);
        }

        /// <summary>Opens the file; may block (background loading of the tab).</summary>
        public void LadeDatenNow()
        {
            m_bOpened = File.Exists(m_Filename) && m_ImagePages.Open(m_Filename).Result;
            m_PageCount = m_bOpened ? m_ImagePages.GetPageCount() : 0;
            if (m_CurIndex >= m_PageCount)
                m_CurIndex = 0;
        }

        public void AddContentNow(StackLayout Parent)
        {
            m_LblSeite = CCommon.CreateTextLabel("");
            m_LblSeite.HorizontalOptions = LayoutOptions.CenterAndExpand;
            m_LblSeite.VerticalOptions = LayoutOptions.Center;
            m_BtnZurueck = new Button { Text = "<" };
            m_BtnZurueck.Clicked += (s, e) => OnButtonClicked(false);
            m_BtnWeiter = new Button { Text = ">" };
            m_BtnWeiter.Clicked += (s, e) => OnButtonClicked(true);
            Parent.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { m_BtnZurueck, m_LblSeite, m_BtnWeiter } });
            m_Image.HorizontalOptions = LayoutOptions.FillAndExpand;
            m_Image.VerticalOptions = LayoutOptions.FillAndExpand;
            Parent.Children.Add(m_Image);
        }

        /// <summary>Shows the current page (loaded anew by the image view).</summary>
        public void ShowDataImmediate()
        {
            m_Image.BindingContext = m_CurIndex;
            m_Image.InvalidateSurface();
        }

        public void UpdateLayout()
        {
            (m_Image?.Parent as Layout)?.ForceLayout();
        }

        /// <summary>The page line: "Seite x von n" and which steps are possible.</summary>
        public void UpdateCurPage()
        {
            if (m_LblSeite == null)
                return;
            m_LblSeite.Text = m_bOpened ? "Seite " + (m_CurIndex + 1) + " von " + m_PageCount : "Datei wurde nicht geöffnet.";
            m_BtnZurueck.IsEnabled = m_CurIndex > 0;
            m_BtnWeiter.IsEnabled = m_CurIndex + 1 < m_PageCount;
        }

        void OnButtonClicked(bool bIncr)
        {
            int Neu = m_CurIndex + (bIncr ? 1 : -1);
            if (Neu < 0 || Neu >= m_PageCount)
                return;
            m_CurIndex = Neu;
            ShowDataImmediate();
            UpdateCurPage();
        }

        public virtual Label GetUeberschriftLabel()
        {
            return null;
        }

        /// <summary>The current page rendered at the render size times the current zoom.</summary>
        public virtual Stream GetImage()
        {
            if (!m_bOpened)
                return null;
            double Zoom = m_Image?.m_CurrentZoom ?? 1;
            (Stream Bild, double Faktor) = m_ImagePages.GetImageStream((uint)m_CurIndex, RenderWidth * Zoom, RenderHeight * Zoom);
            m_InitialZoom = Faktor;
            return Bild;
        }

        public string GetTextLadeBild()
        {
            return "Lade Seite " + (m_CurIndex + 1);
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
    }
}
