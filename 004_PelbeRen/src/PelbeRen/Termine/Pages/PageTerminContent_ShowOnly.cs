/*
 * Read-only appointment page, opened from the not-synced overview for an old or new entry. It
 * shows the given appointment and uses the caller's title as subtitle.
 */
using Xamarin.Forms;

using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using PelbeRen.Termine.XMLElement;
using PelbeRen.Termine.DocView;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.InterneMail.Pages;

namespace PelbeRen.Termine.Pages
{
    public class PageTerminContent_ShowOnly : PageTerminContentBase
    {
        string m_Tile;
        public PageTerminContent_ShowOnly(CTerminView _TerminView, string _Tile, XmlElementTermin _Content) : base(_TerminView, _Content)
        {
            m_Tile = _Tile;
        }

        public override string GetPageSubTitle()
        {
            return m_Tile;
        }
    }
}
