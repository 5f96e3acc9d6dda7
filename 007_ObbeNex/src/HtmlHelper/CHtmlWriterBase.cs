using System.Collections.Generic;
using System.Text;

namespace ObbeNex.HtmlHelper
{
    /// <summary>Where an HTML writer puts its text.</summary>
    public abstract class CHtmlWriterBase
    {
        public abstract void Write(string Text);
    }

    /// <summary>Keeps the written HTML in memory (m_Mem).</summary>
    public class CHtmlWriterMem : CHtmlWriterBase
    {
        public StringBuilder m_Mem = new StringBuilder();

        public override void Write(string Text)
        {
            m_Mem.Append(Text);
        }
    }

    /// <summary>One row of a CHtmlTableHelper: its cells in order.</summary>
    public class CHtmlTableRow
    {
        internal readonly List<string> m_Cols = new List<string>();

        public void AddCol(string Text)
        {
            m_Cols.Add(Text ?? "");
        }

        /// <summary>A number written with Format (e.g. "{0:0.00}") followed by its unit.</summary>
        public void AddCol(double Value, string Einheit, string Format)
        {
            string Text = string.Format(Format, Value);
            AddCol(string.IsNullOrEmpty(Einheit) ? Text : Text + " " + Einheit);
        }
    }

    /// <summary>
    /// A table collected as headings and rows and written in one go (Write) through its writer
    /// helper; cell texts are escaped, line breaks become &lt;br&gt;.
    /// </summary>
    public class CHtmlTableHelper
    {
        readonly CHtmlWriterHelper m_Helper;
        readonly List<string> m_Header = new List<string>();
        readonly List<CHtmlTableRow> m_Rows = new List<CHtmlTableRow>();

        public CHtmlTableHelper(CHtmlWriterHelper _Helper)
        {
            m_Helper = _Helper;
        }

        public void AddHeader(string Text)
        {
            m_Header.Add(Text ?? "");
        }

        public CHtmlTableRow AddRow()
        {
            var Row = new CHtmlTableRow();
            m_Rows.Add(Row);
            return Row;
        }

        public void Write()
        {
            m_Helper.WriteRaw("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">");
            m_Helper.WriteRaw("<tr>");
            foreach (string h in m_Header)
                m_Helper.WriteHtmlTag("th", h);
            m_Helper.WriteRaw("</tr>");
            foreach (CHtmlTableRow Row in m_Rows)
            {
                m_Helper.WriteRaw("<tr>");
                foreach (string c in Row.m_Cols)
                    m_Helper.WriteHtmlTag("td", c);
                m_Helper.WriteRaw("</tr>");
            }
            m_Helper.WriteRaw("</table>");
        }
    }
}
