/*
 * Shows one internal mail item as an HTML page inside a WebView tab. On first entry,
 * OnFirstEnterPage builds the document. It adds the viewport and optional dark-mode styles, then
 * font sizes scaled from the default control font, then heading and paragraph sections for
 * timestamp, sender or recipient, and message text. AddHtmlText walks each text, turns http, https
 * and ftp tokens into anchor tags and line breaks into br tags, and passes every other character
 * through CHtmlWriterHelper.TranslateToHtml. Taps on those links are caught by the Navigating
 * handler and handed to Device.OpenUri instead of loading inside the view.
 */
using PelbeRen.InterneMail.XMLElement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.HtmlHelper;
using PlattformSpecific;
using System;
using System.Text;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Pages
{
    public class CTabHeaderCtrlItem_Content_InterneMail : CTabHeaderCtrlItem
    {
        private XmlElementInterneMailItem m_ItemData;
        private PageInterneMailContent m_Parent;

        public CTabHeaderCtrlItem_Content_InterneMail(PageInterneMailContent _Parent, XmlElementInterneMailItem _ItemData) : base("interne Mail", null)
        {
            m_ItemData = _ItemData;
            m_Parent = _Parent;
        }
        private int GetLengthLink(StringBuilder sb)
        {
            for (int i = 0; i < sb.Length; i++)
            {
                if (sb[i] == ' ' || sb[i] == '\r' || sb[i] == '\n')
                    return i;
            }
            return sb.Length;
        }
        /// <summary>
        /// Cuts a link token off the front of the buffer and returns it, or returns null without
        /// touching the buffer. The buffer must be strictly longer than Start and begin with it
        /// case-insensitively, so a bare "http:" is not taken as a link. A match always consumes at
        /// least Start.Length characters, which keeps the caller's loop moving.
        /// </summary>
        private string RemoveLink(StringBuilder sb, string Start)
        {
            if (sb.Length <= Start.Length)
                return null;
            if (CCompare.CompareNoCase(sb.ToString().Left(Start.Length), Start) != 0)
                return null;
            int iLength = GetLengthLink(sb);
            String strLink = sb.ToString().Left(iLength);
            sb.Remove(0, iLength);
            return strLink;
        }
        /// <summary>
        /// Drops Start from the front of the buffer on a case-insensitive match and reports whether
        /// it did. As with RemoveLink, the buffer must be longer than Start; a line break that is
        /// the very last character falls through to the caller's single-character branch instead.
        /// </summary>
        private bool RemoveText(StringBuilder sb, string Start)
        {
            if (sb.Length <= Start.Length)
                return false;
            if (CCompare.CompareNoCase(sb.ToString().Left(Start.Length), Start) != 0)
                return false;
            sb.Remove(0, Start.Length);
            return true;
        }
        /// <summary>
        /// Consumes a working copy of the text from the front, one token per pass: a link, a line
        /// break, or else a single character. Every pass removes at least one character, so the
        /// loop ends once the copy is empty.
        /// </summary>
        private void AddHtmlText(StringBuilder sb, string _Text)
        {
            StringBuilder StrBuilderHtmlText = new StringBuilder(_Text);
            while (StrBuilderHtmlText.Length > 0)
            {
                String Link = RemoveLink(StrBuilderHtmlText, "http:");
                if (Link == null)
                    Link = RemoveLink(StrBuilderHtmlText, "https:");
                if (Link == null)
                    Link = RemoveLink(StrBuilderHtmlText, "ftp:");
                // The link text is written twice, once as the href value and once as the visible
                // anchor text, each character going through TranslateToHtml.
                if (!string.IsNullOrEmpty(Link))
                {
                    sb.AppendFormat("<a href=\"");
                    foreach (char ch in Link)
                    {
                        CHtmlWriterHelper.TranslateToHtml(sb, ch);
                    }
                    sb.AppendFormat("\">");
                    foreach (char ch in Link)
                    {
                        CHtmlWriterHelper.TranslateToHtml(sb, ch);
                    }
                    sb.Append("</a>");
                }
                else if (RemoveText(StrBuilderHtmlText, "\r\n")
                    || RemoveText(StrBuilderHtmlText, "\r")
                    || RemoveText(StrBuilderHtmlText, "\n")
                    )
                {
                    sb.Append("<br>");
                }
                else
                {
                    char ch = StrBuilderHtmlText[0];
                    StrBuilderHtmlText.Remove(0, 1);
                    CHtmlWriterHelper.TranslateToHtml(sb, ch);
                }
            }
        }
        /// <summary>
        /// Writes an optional h2 title followed by a paragraph. The whole section, title included,
        /// is skipped when Text is null or blank, so a missing sender or recipient name leaves no
        /// empty heading behind.
        /// </summary>
        private void AddHtmlTextMitUeberschrift(StringBuilder sb, string Title, string Text)
        {
            if (string.IsNullOrWhiteSpace(Text))
                return;
            if (!string.IsNullOrWhiteSpace(Title))
            {
                sb.Append("<h2>");
                AddHtmlText(sb, Title);
                sb.Append("</h2>");
            }
            sb.Append("<p>");
            AddHtmlText(sb, Text);
            sb.Append("</p>");
        }
        public override void OnFirstEnterPage()
        {
            base.OnFirstEnterPage();

            WebView _WebView = new WebView()
            {
                HorizontalOptions=LayoutOptions.FillAndExpand,
                VerticalOptions=LayoutOptions.FillAndExpand,
                BackgroundColor=Color.Transparent,
            };
            // Links to http, https or ftp open outside the app and the in-view navigation is
            // cancelled, even if opening the URI throws. Other URLs navigate normally.
            _WebView.Navigating += (object s, WebNavigatingEventArgs e) =>
            {
                if (StartsWith(e.Url, "http:") || StartsWith(e.Url, "https:") || StartsWith(e.Url, "ftp:"))
                {
                    try
                    {
                        Device.OpenUri(new Uri(e.Url));
                    }
                    catch (Exception)
                    {
                    }
                    e.Cancel = true;
                }
            };

            StringBuilder Content_Builder = new StringBuilder("");
            Content_Builder.Append("<html>");

            Content_Builder.Append(ObbeNex.DocView.CBaseResourceStringReader.GetViewportMetaTag());
            if (CBackgroundForegroundDesignModeItem.IstDarkmode())
                Content_Builder.Append(ObbeNex.DocView.CBaseResourceStringReader.GetStyleColorSchemaForDarkMode());

            // Sizes are rounded to whole points by adding 0.5 before truncating; with a default
            // font size of 20 the heading gets 14pt (14.5 truncated) and paragraphs and links 18pt
            // (18.5 truncated).
            string FontSizeH2Heading = string.Format("{0}pt", ((int)(0.5 + (CCommon.DefaultCtrlFontSize * 0.7))));
            string FontSizeParagraph = string.Format("{0}pt", ((int)(0.5 + (CCommon.DefaultCtrlFontSize * 0.9))));
            Content_Builder.Append("\n<style>");
            string strFontFamilyHtml = "";
            String FontFamily = CPlattformSpecific.Current.m_DefaultFontFamily;
            if (!string.IsNullOrEmpty(FontFamily))
            {
                // The trailing semicolon lets this string be placed directly before the next CSS
                // property in the rules below, or be left out entirely when no default font family
                // is set.
                strFontFamilyHtml = string.Format("font-family: \"{0}\";", FontFamily);
            }
            Content_Builder.AppendFormat("h2 {{ font-size: {0}; {1}color: gray; margin-top: 0; margin-bottom: 0}}",
                    FontSizeH2Heading, strFontFamilyHtml);
            Content_Builder.AppendFormat("p {{ font-size: {0}; {1}margin-top: 0; margin-bottom: 8pt }}",
                    FontSizeParagraph, strFontFamilyHtml);
            Content_Builder.AppendFormat("a {{ font-size: {0}; {1}}}",
                    FontSizeParagraph, strFontFamilyHtml);
            Content_Builder.Append("\n</style>");

            Content_Builder.Append("\n</head><body>");
            // The first section's heading depends on the mail's direction, and its text is the
            // timestamp in day.month.year plus hour:minute form followed by " Uhr".
            AddHtmlTextMitUeberschrift(Content_Builder, m_ItemData.IstEmpfangeneIMail() ? "empfangen" : "gesendet", 
                string.Format("{0:dd.MM.yyyy     HH:mm} Uhr", m_ItemData.m_XmlTimestamp.Value));
            // Received mails show the sender's short name and sent mails show the recipient's
            // short name, each under its own heading.
            if (m_ItemData.IstEmpfangeneIMail())
            {
                AddHtmlTextMitUeberschrift(Content_Builder, "von", m_ItemData.SenderNameKurz);
            }
            else
            {
                AddHtmlTextMitUeberschrift(Content_Builder, "an", m_ItemData.EmpfaengerNameKurz);
            }
            AddHtmlTextMitUeberschrift(Content_Builder, "Nachricht", m_ItemData.m_XmlNachricht.Value);

            Content_Builder.Append("\n</body></html>");

            _WebView.Source = new HtmlWebViewSource
            {
                Html = Content_Builder.ToString()
            };

            // The finished WebView becomes the tab's content; it is built only on the first entry
            // into the page.
            m_Content = _WebView;
        }
        /// <summary>
        /// Case-insensitive prefix test on the leading Text.Length characters of url, used by the
        /// navigation handler above.
        /// </summary>
        private bool StartsWith(string url, string Text)
        {
            return CCompare.CompareNoCase(url.Left(Text.Length), Text) == 0;
        }
    }
}
