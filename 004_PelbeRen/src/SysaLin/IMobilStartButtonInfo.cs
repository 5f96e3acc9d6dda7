using ObbeNex.Pages;

namespace SysaLin
{
	/// <summary>
	/// One module's start button on the main page: its title, whether the user may use it, and
	/// what a tap opens.
	/// </summary>
	public interface IMobilStartButtonInfo
	{
		string GetTitle();
		bool HabeZugangsrecht();
		void OpenDocument(PageBaseWithProgress Parent);
	}
}
