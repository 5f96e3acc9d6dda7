/*
 * One overview row per calendar day: an eight-digit key that sorts days as text, and a
 * weekday-plus-date caption.
 */
using ObbeNex.Base;
using PelbeRen.ZeitmgmtBase.Base;

namespace PelbeRen.ZeitmgmtStdZettel
{
    /// <summary>Overview with one row per day, e.g. "Mo 01.12.2026".</summary>
    public class CUeberblickArrayZeitJeTag : CUeberblickArrayZeitBase
    {
        protected override string GetZeilenSchluessel(T_Datum Datum)
        {
            // 1 December 2026 gives 20261201, so sorting the keys as strings orders the rows by
            // date.
            return (Datum.Jahr * 10000 + Datum.Monat * 100 + Datum.Tag).ToString("D8");
        }

        protected override string GetZeilenText(T_Datum Datum)
        {
            return Datum.GetWochentagKurztext() + " " + Datum;
        }
    }
}
