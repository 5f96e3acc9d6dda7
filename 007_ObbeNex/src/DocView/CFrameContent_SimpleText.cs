using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A framed block that shows a title and a (wrapping) text.
    /// </summary>
    public class CFrameContent_SimpleText : CFrameContent
    {
        public string m_Text;

        public CFrameContent_SimpleText(PageBaseWithProgress _Parent, string _FrameTitle, string _Text) : base(_Parent, _FrameTitle)
        {
            m_Text = _Text;
        }

        protected override View CreateContent()
        {
            return CCommon.CreateTextLabel(m_Text);
        }
    }
}
