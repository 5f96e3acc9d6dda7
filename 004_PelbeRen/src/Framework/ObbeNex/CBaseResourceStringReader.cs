namespace ObbeNex.DocView
{
    /// <summary>
    /// Fixed HTML parts for pages shown in a WebView.
    /// </summary>
    public static class CBaseResourceStringReader
    {
        /// <summary>Lets the page fit the device width instead of a desktop width.</summary>
        public static string GetViewportMetaTag()
        {
            return "<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">";
        }

        /// <summary>Light text on a dark background, for the dark design.</summary>
        public static string GetStyleColorSchemaForDarkMode()
        {
            return "<style>:root { color-scheme: dark; } body { background-color: #000000; color: #FFFFFF; } a { color: #4FA3FF; }</style>";
        }
    }
}
