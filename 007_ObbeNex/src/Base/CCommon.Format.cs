using System;
using System.Globalization;
using System.Text;

namespace ObbeNex.Base
{
    public static partial class CCommon
    {
        static readonly NumberFormatInfo m_Deutsch = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };

        /// <summary>Appends Text (if not empty), with Trenner before it when sb already holds text.</summary>
        public static void AppendText(StringBuilder sb, string Text, string Trenner)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            if (sb.Length > 0)
                sb.Append(Trenner);
            sb.Append(Text);
        }

        /// <summary>The number in the German format with that many decimals, e.g. 1234.5 gives "1.234,50" (without grouping "1234,50").</summary>
        public static string FormatLocale(double Value, int Nachkommastellen, bool bTausenderTrennung)
        {
            return Value.ToString((bTausenderTrennung ? "#,0." : "0.") + new string('0', Nachkommastellen), m_Deutsch);
        }

        /// <summary>As FormatLocale, but trailing zeros of the decimals are dropped, e.g. 3.50 gives "3,5" and 3.0 "3".</summary>
        public static string FormatLocale_OhneNullenAmEnde(double Value, int Nachkommastellen, bool bTausenderTrennung)
        {
            return Value.ToString((bTausenderTrennung ? "#,0." : "0.") + new string('#', Nachkommastellen), m_Deutsch);
        }
    }
}
