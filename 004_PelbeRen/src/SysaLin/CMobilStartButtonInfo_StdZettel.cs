using ObbeNex.Pages;

namespace SysaLin
{
	public class CMobilStartButtonInfo_StdZettel
		: CMobilStartButtonInfo_SimpleOnlyDataDocument<PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelDoc>
	{
		/// <summary>
		/// Shared instance for the start menu; the private constructor keeps it the only one.
		/// </summary>
		public static CMobilStartButtonInfo_StdZettel Current = new CMobilStartButtonInfo_StdZettel();
		private CMobilStartButtonInfo_StdZettel() { }
	}
}
