using System;
using System.Globalization;
using Xamarin.Forms;

namespace ObbeNex.ValueConverter
{
    /// <summary>
    /// Turns an image name (e.g. "menu.png") into an image source from the app's image resources;
    /// usable as binding converter. An empty name gives no image.
    /// </summary>
    public class GetImageSourceFromName : IValueConverter
    {
        public static GetImageSourceFromName Current = new GetImageSourceFromName();

        public virtual ImageSource GetImageSource(string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return null;
            return ImageSource.FromFile(Name);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetImageSource(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as FileImageSource)?.File;
        }
    }
}
