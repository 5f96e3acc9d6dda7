/*
 * Shared start button for the internal mail document. The private constructor leaves Current as
 * the only instance.
 */
using ObbeNex.Pages;

namespace SysaLin
{
	public class CMobilStartButtonInfo_InterneMail
		: CMobilStartButtonInfo_SimpleOnlyDataDocument<PelbeRen.InterneMail.DocView.CInterneMailDoc>
	{
		public static CMobilStartButtonInfo_InterneMail Current = new CMobilStartButtonInfo_InterneMail();
		private CMobilStartButtonInfo_InterneMail()
		{
		}
	}
}
