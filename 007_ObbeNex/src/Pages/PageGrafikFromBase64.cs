using ObbeNex.Base;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// Shows a Base64-coded picture over the whole page, zoomable with a tap and movable by drag.
    /// </summary>
    public class PageGrafikFromBase64 : PageBaseWithProgress
    {
        string m_ImageBase64;

        public PageGrafikFromBase64(string ImageBase64)
        {
            Title = "Grafik";
            m_ImageBase64 = ImageBase64;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Img = new SKImageButton_Base64(this) { ImageAsBase64 = m_ImageBase64 };
            Img.HorizontalOptions = LayoutOptions.FillAndExpand;
            Img.VerticalOptions = LayoutOptions.FillAndExpand;
            Parent.Children.Add(Img);
        }
    }
}
