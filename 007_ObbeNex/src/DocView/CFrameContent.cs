using ObbeNex.Controls;
using ObbeNex.Pages;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A framed block of a page's content, with its title, that knows the page it belongs to.
    /// </summary>
    public abstract class CFrameContent : CDialogFrame
    {
        public PageBaseWithProgress m_Parent;

        public CFrameContent(PageBaseWithProgress _Parent, string _FrameTitle) : base(_FrameTitle)
        {
            m_Parent = _Parent;
        }
    }
}
