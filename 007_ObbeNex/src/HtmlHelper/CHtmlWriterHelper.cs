using System.Text;

namespace ObbeNex.HtmlHelper
{
    /// <summary>
    /// Helpers for writing HTML text.
    /// </summary>
    public partial class CHtmlWriterHelper
    {
        /// <summary>
        /// Appends one character as HTML: the markup characters as entities, everything else as is.
        /// </summary>
        public static void TranslateToHtml(StringBuilder sb, char ch)
        {
            switch (ch)
            {
                case '<': sb.Append("&lt;"); break;
                case '>': sb.Append("&gt;"); break;
                case '&': sb.Append("&amp;"); break;
                case '"': sb.Append("&quot;"); break;
                case '\'': sb.Append("&#39;"); break;
                default: sb.Append(ch); break;
            }
        }
    }
}
