using System.Text;

namespace ObbeNex.Extentions
{
    public static class StringBuilderExtentions
    {
        /// <summary>
        /// Appends the text, after the separator when the builder already holds text; an empty
        /// text adds nothing.
        /// </summary>
        public static StringBuilder AppendText(this StringBuilder s, string Text, string Trenner)
        {
            if (string.IsNullOrEmpty(Text))
                return s;
            if (s.Length > 0)
                s.Append(Trenner);
            return s.Append(Text);
        }
    }
}
