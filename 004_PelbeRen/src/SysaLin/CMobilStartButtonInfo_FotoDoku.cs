/*
 * Shared start button for the photo documentation document. The private constructor leaves Current
 * as the only instance.
 */
using ObbeNex.Pages;

namespace SysaLin
{
	public class CMobilStartButtonInfo_FotoDoku
		: CMobilStartButtonInfo_SimpleOnlyDataDocument<PelbeRen.FotoDoku.DocView.CFotoDokuDoc>
	{
		public static CMobilStartButtonInfo_FotoDoku Current = new CMobilStartButtonInfo_FotoDoku();
		private CMobilStartButtonInfo_FotoDoku()
		{
		}
	}
}
