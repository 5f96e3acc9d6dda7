using ObbeNex.Base;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// A thin line in the brand colour across the full width, used as a separator.
    /// </summary>
    public class CHorizontalLine : BoxView
    {
        public CHorizontalLine()
        {
            Color = CColors.m_MFBlau;
            HeightRequest = 1;
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
