using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// What the device reports about its display: the pixel density (set by the platform head at
    /// start, 1 until then) and the light/dark theme.
    /// </summary>
    public static class COSDesignHelper
    {
        public static double m_Density = 1.0;

        public static bool m_bOSIsDark
        {
            get { return GetSafeAppTheme() == AppTheme.Dark; }
        }

        /// <summary>
        /// Never throws: without an application or platform services the theme is Unspecified.
        /// </summary>
        public static AppTheme GetSafeAppTheme()
        {
            try
            {
                if (Application.Current == null) return AppTheme.Unspecified;
                switch (Application.Current.RequestedTheme)
                {
                    case OSAppTheme.Light: return AppTheme.Light;
                    case OSAppTheme.Dark: return AppTheme.Dark;
                    default: return AppTheme.Unspecified;
                }
            }
            catch (Exception)
            {
                return AppTheme.Unspecified;
            }
        }
    }
}
