/*
 * Provides the time-sheet list tab, handing the view and the given items to the base list and
 * keeping the view typed as CStdZettelView for subclasses.
 */
using SysaLin;
using PelbeRen.Pages;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.Pages;
using PlattformSpecific.NotificationImpl;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	public class CTabHeaderCtrlItem_StdZettel : CTabHeaderCtrlItem_BaseZeitliste
	{
		protected CStdZettelView m_StdZettelView;
		public CTabHeaderCtrlItem_StdZettel(CStdZettelView _StdZettelView, List<ZeitmgmtBase.XMLElement.XmlElementZeitItemBase> _Data) : base(_StdZettelView, _Data)
		{
			m_StdZettelView = _StdZettelView;
		}
	}
}
