using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.Abwesenheiten.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Abwesenheiten.Base
{
    /// <summary>
    /// The absence types by number; the overview lists them in this order.
    /// </summary>
    public class CAbwesenheitTyp
    {
        public const int URLAUBSTYP_COUNT = 7;
        public static readonly CAbwesenheitTyp m_Current = new CAbwesenheitTyp();

        readonly string[] m_Texte = { "Sonstiges", "Urlaub", "Krank", "Sonderurlaub", "Schule", "Freizeitausgleich", "Kurzarbeit" };

        /// <summary>
        /// The type's name; an unknown number gives "Typ" and the number.
        /// </summary>
        public string GetText(int Typ)
        {
            if (Typ >= 0 && Typ < m_Texte.Length)
                return m_Texte[Typ];
            return "Typ " + Typ;
        }
    }

    /// <summary>
    /// The "mine only" switch of the absence pages ("ich"/"alle"); offered only when the login
    /// names a user.
    /// </summary>
    public static class StammdatenIchFilterAbwesenheiten
    {
        public static bool m_bNurMeineAbwesenheiten;

        public static bool HabeIchFilter_Abwesenheiten()
        {
            return !string.IsNullOrEmpty(CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer);
        }
    }

    /// <summary>
    /// The absences of one day, ordered by person.
    /// </summary>
    public class CAbwesenheitenTag : List<XmlElementAbwesenheit>
    {
        public T_Datum m_Datum;

        public CAbwesenheitenTag(T_Datum _Datum)
        {
            m_Datum = new T_Datum(_Datum);
        }

        /// <summary>
        /// Inserts before the first entry with a later person name, so equal names keep their
        /// order.
        /// </summary>
        public void Insert(XmlElementAbwesenheit Item)
        {
            int i = 0;
            while (i < Count && string.CompareOrdinal(this[i].GetPersonalAlsText(), Item.GetPersonalAlsText()) <= 0)
                i++;
            base.Insert(i, Item);
        }
    }

    /// <summary>
    /// Absences grouped by day, the days in date order.
    /// </summary>
    public class CAbwesenheitenTagListe : List<CAbwesenheitenTag>
    {
        public CAbwesenheitenTag GetOrCreate(T_Datum Datum)
        {
            int i = 0;
            for (; i < Count; i++)
            {
                int c = this[i].m_Datum.Compare(Datum);
                if (c == 0)
                    return this[i];
                if (c > 0)
                    break;
            }
            var Tag = new CAbwesenheitenTag(Datum);
            Insert(i, Tag);
            return Tag;
        }
    }
}
