/*
 * Month grid that answers holiday and partial-holiday queries from a holiday manager supplied by
 * the subclass. When GetFeiertagVerwaltung returns null, no day counts as either.
 */
using PelbeRen.Termine.Base;
using ObbeNex.Base;
using ObbeNex.Pages;

namespace SysaLin
{
	public abstract class CMonthGridCtrlMitFeiertagVerwaltung : CMonthGridBaseCtrl
	{
		protected abstract CFeiertagVerwaltung GetFeiertagVerwaltung();
		
		public CMonthGridCtrlMitFeiertagVerwaltung(
			PageBaseWithProgress _Parent,
			T_Datum _Datum) : base(_Parent, _Datum)
		{
		}

		protected override bool IstPartiellerFeiertag(T_Datum Datum)
		{
			CFeiertagVerwaltung FT = GetFeiertagVerwaltung();
			if (FT == null)
				return false;
			return FT.IstPartiellerFeiertag(Datum);
		}

		protected override bool IstFeiertag(T_Datum Datum)
		{
			CFeiertagVerwaltung FT = GetFeiertagVerwaltung();
			if (FT == null)
				return false;
			return FT.IstFeiertag(Datum);
		}
	}
}
