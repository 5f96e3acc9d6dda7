/*
 * Square image button at the default icon size, whose source is set from a resource name through
 * one shared converter.
 */
using System;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    public class CShortcutImage : MFImageButton
    {
        static public ObbeNex.ValueConverter.GetImageSourceFromName Converter = new ValueConverter.GetImageSourceFromName();
        string LastImageRes = "";
        public CShortcutImage()
        {
            this.HeightRequest = CCommon.DefaultIconSize;
            this.WidthRequest = CCommon.DefaultIconSize;
            this.Aspect = Aspect.AspectFit;
        }
        public void SetShortcutImage(String _ImgRes)
        {
            // Repeating the current name does nothing and avoids reloading the source; because
            // LastImageRes starts empty, an empty name is ignored at first.
            if (LastImageRes.Equals(_ImgRes))
                return;
            LastImageRes = _ImgRes;
            this.Source = Converter.GetImageSource(_ImgRes);
        }
        public void Zoom(double Faktor)
        {
            // Scales the current request, so repeated calls compound: 2 and then 1.5 give three
            // times the size.
            this.HeightRequest *= Faktor;
            this.WidthRequest *= Faktor;
        }
    }
}
