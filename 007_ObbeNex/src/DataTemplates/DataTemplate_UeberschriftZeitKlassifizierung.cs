/*
 * Supplies static helpers for list-row templates. One builds a centered heading label, colored
 * with CColors.m_MFBlau, whose text and visibility are bound to the row item. The other builds a
 * small image whose source and visibility bindings use property names passed in by the caller.
 */
using Xamarin.Forms;

using ObbeNex.Controls;
using ObbeNex.Base;
using ObbeNex.ValueConverter;

namespace ObbeNex.DataTemplates
{
    public class DataTemplate_UeberschriftZeitKlassifizierung
    {
        protected static Label CreateLabelUeberschrift()
        {
            Label Lbl = MFViewCell.CreateTransparentLabel("");
            {
                Lbl.HorizontalTextAlignment = TextAlignment.Center;
                Lbl.TextColor               = CColors.m_MFBlau;
                Lbl.SetBinding(Label.TextProperty     , "m_UeberschriftText");
                Lbl.SetBinding(Label.IsVisibleProperty, "m_IstUeberschriftSichtbar");
            }
            return Lbl;
        }

        protected static Image CreateImage(string BindingName_IconResName, string BindingName_IconIsVisible)
        {
            var Img = CCommon.CreateSmallImageForListView();
            // The bound value is a name, which the converter turns into an ImageSource.
            Img.SetBinding(Image.SourceProperty, BindingName_IconResName, converter: new GetImageSourceFromName());
            Img.SetBinding(Image.IsVisibleProperty, BindingName_IconIsVisible);
            return Img;
        }
    }
}
