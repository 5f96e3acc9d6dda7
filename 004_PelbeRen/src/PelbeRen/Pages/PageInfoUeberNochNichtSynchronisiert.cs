/*
 * Page listing the entries not yet synchronised; the shared info object supplies all of its
 * frames.
 */
using ObbeNex.DocView;
using System.Collections.Generic;

namespace PelbeRen.Pages
{
	public class PageInfoUeberNochNichtSynchronisiert : CContentView
	{
        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            SysaLin.CInfoUeberNochNichtSynchronisiert.Current.GetFrameContentList(this, content);
        }
    }
}
