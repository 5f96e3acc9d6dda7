/*
 * Passes a time-sheet entry to the shared content base and returns the given Tile text as the page
 * subtitle.
 */
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	public class PageStdZettelContent_ShowOnly : PageStdZettelContentBase
	{
		private string m_Tile;

		public PageStdZettelContent_ShowOnly(string _Tile, XmlElementStdZettelItem _Content) : base(_Content)
		{
			this.m_Tile = _Tile;
		}

		public override string GetPageSubTitle()
		{
			return m_Tile;
		}

	}
}
