// Stand-in for Xamarin.Essentials' AppTheme (the theme the device reports); see Geolocation.cs.
namespace Xamarin.Essentials
{
    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }
}
