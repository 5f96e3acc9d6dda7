using ObbeNex.Pages;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.Termine.Base;

namespace SysaLin
{
	/// <summary>
	/// Start button of the site planner; it opens the planner at the current month.
	/// </summary>
	class CMobilStartButtonInfo_BstPlaner : IMobilStartButtonInfo
	{
		public static CMobilStartButtonInfo_BstPlaner Current = new CMobilStartButtonInfo_BstPlaner();
		private CMobilStartButtonInfo_BstPlaner() { }

		public string GetTitle()
		{
			return "Baustellenplaner";
		}

		public bool HabeZugangsrecht()
		{
			return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_BstPlaner.m_MainZugang;
		}

		public async void OpenDocument(PageBaseWithProgress Parent)
		{
			System.DateTime Heute = System.DateTime.Today;
			await Parent.StartNewPage(new CBstPlanerDoc(new CMonatJahr(Heute.Year, Heute.Month)).CreateView(), true);
		}
	}
}
