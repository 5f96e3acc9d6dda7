using ObbeNex.Pages;
using PelbeRen.Abwesenheiten.DocView;

namespace SysaLin
{
	/// <summary>
	/// Start button of the absence planner. The rights carry no absence flag, so access is the
	/// document's own answer, as for its update step.
	/// </summary>
	class CMobilStartButtonInfo_Abwesenheiten : IMobilStartButtonInfo
	{
		public static CMobilStartButtonInfo_Abwesenheiten Current = new CMobilStartButtonInfo_Abwesenheiten();
		private CAbwesenheitenDoc m_Doc = new CAbwesenheitenDoc();
		private CMobilStartButtonInfo_Abwesenheiten() { }

		public string GetTitle()
		{
			return m_Doc.GetProjektTitle();
		}

		public bool HabeZugangsrecht()
		{
			return m_Doc.HabeZugangsrecht();
		}

		public async void OpenDocument(PageBaseWithProgress Parent)
		{
			await Parent.StartNewPage(new CAbwesenheitenDoc().CreateView(), true);
		}
	}
}
