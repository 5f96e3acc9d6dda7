/*
 * Provides the time-sheet overview tab, handing the base class a CUeberblickArrayZeitJeTag as its
 * overview array.
 */
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtBase.Pages;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	class CTabHeaderCtrlItem_StdZettelUeberblick : CTabHeaderCtrlItem_BaseZeitUeberblick
	{
		public CTabHeaderCtrlItem_StdZettelUeberblick(CZeitBaseView _Parent) :
			base(_Parent)
		{
		}

		protected override CUeberblickArrayZeitBase CreateZeitUeberblickArray()
		{
			return new CUeberblickArrayZeitJeTag();
		}
	}
}
