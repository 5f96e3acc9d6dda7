/*
 * Page that shows a list of note items, with one text frame per note.
 */
using PelbeRen.Dokument.XMLElement;
using ObbeNex.Pages;
using System.Collections.Generic;
using ObbeNex.DocView;

namespace PelbeRen.Pages
{
    public class PageNotizen : CContentView
    {
        List<XmlElementNotizItem> m_Content;
        public PageNotizen(List<XmlElementNotizItem> _Content)
        {
            m_Content = _Content;
        }

        /// <summary>
        /// Being static, it can also be called without a PageNotizen instance. An empty list yields
        /// a single placeholder frame; otherwise each note gets a frame titled with its date text
        /// and holding its note text.
        /// </summary>
        public static void BuildFrameContent(PageBaseWithProgress Parent, List<CFrameContent> Array, List<XmlElementNotizItem> Content)
        {
            if (Content.Count == 0)
            {
                Array.Add(new CFrameContent_SimpleText(Parent, "Notizen", "Keine Notizen hinterlegt."));
                return;
            }

            foreach (XmlElementNotizItem Item in Content)
            {
                Array.Add(new CFrameContent_SimpleText(Parent, Item.m_XmlDatum.Value.ToString(), Item.m_XmlNotiz.Value));
            }

        }


        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            BuildFrameContent(this, content, m_Content);
        }
    }
}
