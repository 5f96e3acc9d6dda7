namespace ObbeNex.Base
{
    /// <summary>CCommon.FormatLocale called on the number itself (e.g. Menge.FormatLocale(2, true)).</summary>
    public static class CFormatLocaleExtension
    {
        public static string FormatLocale(this double Value, int Nachkommastellen, bool bTausenderTrennung)
        {
            return CCommon.FormatLocale(Value, Nachkommastellen, bTausenderTrennung);
        }
    }
}
