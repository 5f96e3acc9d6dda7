using System.Collections.Generic;
using ObbeNex.XMLHelper;

namespace ObbeNex.Base
{
    public static partial class CCommon
    {
        /// <summary>
        /// Sorts the records newest first and drops the oldest beyond MaxAnzahl.
        /// </summary>
        public static void SortiereJungAltUndEntferneAelteste<T>(List<T> Liste, int MaxAnzahl) where T : XmlElementStammdatenMitZeitstempel
        {
            Liste.Sort((a, b) => b.GetZeitstempel().CompareTo(a.GetZeitstempel()));
            if (Liste.Count > MaxAnzahl)
                Liste.RemoveRange(MaxAnzahl, Liste.Count - MaxAnzahl);
        }
    }
}
