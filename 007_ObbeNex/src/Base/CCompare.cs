using System;
using ObbeNex.XMLHelper;

namespace ObbeNex.Base
{
    /// <summary>Three-way comparisons: negative, 0 or positive as lhs is smaller, equal or larger.</summary>
    public static class CCompare
    {
        /// <summary>Ordinal (case-sensitive); null sorts like an empty text.</summary>
        public static int Compare(string lhs, string rhs)
        {
            return Math.Sign(string.CompareOrdinal(lhs ?? "", rhs ?? ""));
        }

        public static int CompareNoCase(string lhs, string rhs)
        {
            return Math.Sign(string.Compare(lhs ?? "", rhs ?? "", StringComparison.OrdinalIgnoreCase));
        }

        public static int Compare(DateTime lhs, DateTime rhs)
        {
            return lhs.CompareTo(rhs);
        }

        /// <summary>Values closer than Eps count as equal.</summary>
        public static int Compare(double lhs, double rhs, double Eps)
        {
            if (Math.Abs(lhs - rhs) < Eps)
                return 0;
            return lhs < rhs ? -1 : 1;
        }

        public static int Compare(XmlElementDataValueString lhs, XmlElementDataValueString rhs)
        {
            return Compare(lhs.Value, rhs.Value);
        }

        public static int Compare(XmlElementDataValueInteger lhs, XmlElementDataValueInteger rhs)
        {
            return lhs.Value.CompareTo(rhs.Value);
        }
    }
}
