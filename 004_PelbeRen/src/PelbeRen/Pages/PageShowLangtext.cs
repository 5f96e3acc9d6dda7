/*
 * Shows a titled long text as one simple text frame, and Show pushes this view as a new page. The
 * text is read from the XML value when the frame list is built, not when the page is constructed.
 */
using System;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;

namespace PelbeRen.Pages
{
    public class PageShowLangtext : CContentView
    {
        XmlElementDataValueString	m_Content;
        String m_Title;

        public PageShowLangtext(String _Title, XmlElementDataValueString _Content)
        {
            m_Title = _Title;
            m_Content = _Content;
        }

        protected override void GetFrameContentList(System.Collections.Generic.List<CFrameContent> content)
        {
            content.Add(new CFrameContent_SimpleText(this, m_Title, m_Content.Value));
        }

        public static void Show(ObbeNex.Pages.PageBaseWithProgress Parent, String Title, XmlElementDataValueString Content)
        {
            Parent.StartNewPage(new PageShowLangtext(Title, Content), true);
        }
    }
}
