using ObbeNex.Base;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.Pages;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.DataTemplates
{
    /// <summary>
    /// A row of the photo tab: the photo preview; a tap offers the photo's options.
    /// </summary>
    internal static class DataTemplate_Fotos
    {
        public static DataTemplate Create(CTabHeaderCtrlItem_iMailFotos Parent)
        {
            return new DataTemplate(() =>
            {
                var Img = new PreviewInterneMailFotoImage(Parent) { HeightRequest = 200, WidthRequest = 300 };
                // A thumbnail: the tap reaches the command instead of zooming.
                Img.ActivatePreviewMode();
                Img.SetBinding(PreviewInterneMailFotoImage.ImageFilenameProperty, nameof(CFotosTabItem.m_ImageFilename));
                Img.SetBinding(PreviewInterneMailFotoImage.ImageBase64ContentProperty, nameof(CFotosTabItem.m_ImageContentBase64));
                Img.Command = new Command(Item => Parent.OnItemOption(Item as CFotosTabItem));
                Img.SetBinding(PreviewInterneMailFotoImage.CommandParameterProperty, ".");
                return new MFViewCell(Img);
            });
        }
    }
}
