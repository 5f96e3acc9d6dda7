/*
 * Builds the choices for the connection type. GetListe creates one item per enum value from
 * FirstItemType through LastItemType, and each item shows its text from GetAsText through
 * ToString.
 */
using System.Collections.Generic;

namespace WebServerBase.Zugangsdaten
{
    /// <summary>One choice of the connection type, with its display text.</summary>
    public class CVerbindungsTypItem
    {
        public readonly T_VerbindungsTyp m_Typ;
        readonly string m_Name;

        public CVerbindungsTypItem(T_VerbindungsTyp _Typ, string NameMobilkonverter)
        {
            m_Typ = _Typ;
            // Only the MobilKonverter entry gets the given name appended. For example, the name
            // "PC1" gives "MobilKonverter am PC (PC1)", while every other type shows its text
            // alone.
            m_Name = _Typ == T_VerbindungsTyp.MobilKonverter ? GetAsText(_Typ) + " (" + NameMobilkonverter + ")" : GetAsText(_Typ);
        }

        public override string ToString()
        {
            return m_Name;
        }

        public static string GetAsText(T_VerbindungsTyp Typ)
        {
            switch (Typ)
            {
                case T_VerbindungsTyp.WebServer: return "MF WebServer";
                case T_VerbindungsTyp.MobilKonverter: return "MobilKonverter am PC";
                case T_VerbindungsTyp.NurEmail: return "nur E-Mail";
                // Values without a case of their own, such as Unbekannt, fall back to this text.
                default: return "unbekannt";
            }
        }

        /// <summary>The selectable types, FirstItemType to LastItemType.</summary>
        public static List<CVerbindungsTypItem> GetListe(string NameMobilkonverter)
        {
            var Liste = new List<CVerbindungsTypItem>();
            // Steps through the enum's underlying numbers, so each number between the two bounds
            // becomes one entry, in ascending order.
            for (T_VerbindungsTyp Typ = T_VerbindungsTyp.FirstItemType; Typ <= T_VerbindungsTyp.LastItemType; Typ++)
                Liste.Add(new CVerbindungsTypItem(Typ, NameMobilkonverter));
            return Liste;
        }
    }
}
