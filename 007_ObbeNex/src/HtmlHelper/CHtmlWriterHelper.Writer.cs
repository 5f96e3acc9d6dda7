/*
 * Builds an HTML page as text and sends every piece through WriteRaw to m_Writer. WriteHtml writes
 * the head with the escaped m_Title, calls the virtual WriteBody, then closes the page. ToHtml
 * escapes text through TranslateToHtml and turns line breaks into <br>.
 */
using System;
using System.Text;

namespace ObbeNex.HtmlHelper
{
    /// <summary>
    /// Writing an HTML page through a CHtmlWriterBase: WriteHtml writes the frame with the title
    /// m_Title and lets WriteBody (of the subclass) write the body.
    /// </summary>
    public partial class CHtmlWriterHelper
    {
        /// <summary>
        /// Must be set through the second constructor before any write, since WriteRaw calls it
        /// directly.
        /// </summary>
        protected CHtmlWriterBase m_Writer;
        public string m_Title = "";
        /// <summary>Format of durations in hours.</summary>
        protected string m_strDoubleFormatZeitdauer = "{0:0.00}";

        public CHtmlWriterHelper()
        {
        }

        public CHtmlWriterHelper(CHtmlWriterBase _Writer)
        {
            m_Writer = _Writer;
        }

        public void WriteHtml()
        {
            WriteRaw("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>");
            WriteRaw(ToHtml(m_Title));
            WriteRaw("</title></head><body>");
            WriteBody();
            WriteRaw("</body></html>");
        }

        protected virtual void WriteBody()
        {
        }

        public void WriteRaw(string Html)
        {
            m_Writer.Write(Html);
        }

        /// <summary>The text escaped, its line breaks as &lt;br&gt;.</summary>
        public static string ToHtml(string Text)
        {
            var sb = new StringBuilder();
            // "\r\n" is folded to "\n" first so one line break gives one <br>: "a\r\nb" becomes
            // "a<br>b".
            foreach (char ch in (Text ?? "").Replace("\r\n", "\n"))
            {
                if (ch == '\n')
                    sb.Append("<br>");
                else
                    TranslateToHtml(sb, ch);
            }
            return sb.ToString();
        }

        public void WriteHtmlTag(string Tag, string Text)
        {
            // Only Text is escaped; Tag is written as given.
            WriteRaw("<" + Tag + ">" + ToHtml(Text) + "</" + Tag + ">");
        }

        public void WriteHtmlTag(string Tag, Action WriteContent)
        {
            WriteRaw("<" + Tag + ">");
            // The callback writes through this helper between the opening and closing tags.
            WriteContent();
            WriteRaw("</" + Tag + ">");
        }

        public void AddBR(int Anzahl)
        {
            // Anzahl of 0 or less writes nothing.
            for (int i = 0; i < Anzahl; ++i)
                WriteRaw("<br>");
        }

        public void AddPlainText(string Text)
        {
            WriteRaw(ToHtml(Text));
        }
    }
}
