/*
 * Shows one absence entry as a detail card. GetFrameContentList calls AddFrameContent_Main, which
 * reads the stored entry and adds one untitled action list. That list has rows for the date and
 * time range, the person, the type and, when present, the additional text. The view and document
 * passed to the constructor are kept in fields.
 */
using PelbeRen.Abwesenheiten.DocView;
using PelbeRen.Abwesenheiten.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

namespace PelbeRen.Abwesenheiten.Pages
{
    public class PageAbwesenheitenContent : CContentView
    {
        CAbwesenheitenView m_AbwesenheitenView;
        CAbwesenheitenDoc m_AbwesenheitenDoc;
        XmlElementAbwesenheit m_Content;

        public PageAbwesenheitenContent(CAbwesenheitenView _AbwesenheitenView, CAbwesenheitenDoc _AbwesenheitenDoc, XmlElementAbwesenheit _Content)
        {
            m_ToolbarOben.m_bHasMenuOption = true;
            m_AbwesenheitenView = _AbwesenheitenView;
            m_AbwesenheitenDoc = _AbwesenheitenDoc;
            m_Content = _Content;
        }

        private void AddFrameContent_Main(List<CFrameContent> content)
        {
            StringBuilder text = new StringBuilder();
            // The date text comes first, and CCommon.AppendText adds the time-range text to it
            // with a space as separator, so both share the first row.
            text.Append(m_Content.m_XmlDatum.Value.ToString());
            CCommon.AppendText(text, m_Content.GetZeitbereichAlsText(), " ");

            List<CFrameContent_ActionListItem> Children = new List<CFrameContent_ActionListItem>();
            Children.Add(new CFrameContent_ActionListItem("", text.ToString(), null));
            Children.Add(new CFrameContent_ActionListItem("", m_Content.GetPersonalAlsText(), null));
            Children.Add(new CFrameContent_ActionListItem("", m_Content.GetTypAlsText(), null));
            // The additional-text row is only added when the text is not null, empty or
            // whitespace, so an entry without it shows three rows.
            if (!string.IsNullOrWhiteSpace(m_Content.m_XmlZusatztext.Value))
            {
                Children.Add(new CFrameContent_ActionListItem("", m_Content.m_XmlZusatztext.Value, null));
            }
            content.Add(new CFrameContent_ActionList(this, Children.ToArray(), "", null));
        }

        /// <summary>
        /// Adds a titled action list with a single row holding Text. Null or empty text adds
        /// nothing, but whitespace-only text still produces a row.
        /// </summary>
        private void AddFrameContent_Text_H(List<CFrameContent> content, string Title, string Text)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            List<CFrameContent_ActionListItem> Children = new List<CFrameContent_ActionListItem>();
            Children.Add(new CFrameContent_ActionListItem("", Text, null));
            content.Add(new CFrameContent_ActionList(this, Children.ToArray(), Title, null));
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            AddFrameContent_Main(content);
        }
    }
}
