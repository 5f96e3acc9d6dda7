/*
 * Maps one appointment to XML and derives values from it: the local start, the duration, whether
 * it falls on a given day, a one-line text and a lookup key. Every time-based getter goes through
 * GetStartLokal, which turns a UTC timestamp into local time. Equality is decided by comparing
 * serialized XML text, and copying is done via XML. A small duration value type, stored as
 * seconds, supplies the reminder interval. A list type wraps many appointments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using PelbeRen.Kunden.XMLElement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using PelbeRen.Nutzer.XMLElement;

namespace PelbeRen.Termine.XMLElement
{
    /// <summary>
    /// A duration stored as whole seconds.
    /// </summary>
    public class XmlElementDataValueZeitSpanne : XmlElementDataValueBase<T_ZeitSpanne>
    {
        /// <summary>
        /// The base receives no default, so Value is set to a zero span straight after. A fresh
        /// instance therefore holds 0 seconds rather than null.
        /// </summary>
        public XmlElementDataValueZeitSpanne(string _Name) : base(_Name, null)
        {
            Value = CreateDefault();
        }

        protected override T_ZeitSpanne CreateDefault() { return new T_ZeitSpanne(0, 0, 0); }
        /// <summary>
        /// Treats both a null value and a span of zero total seconds as the default.
        /// </summary>
        protected override bool IsDefault() { return Value == null || Value.GetTotalSeconds() == 0; }
        protected override string ToXmlText() { return Value.GetTotalSeconds().ToString(CultureInfo.InvariantCulture); }
        /// <summary>
        /// Text is trimmed and read as an integer count of seconds, e.g. " 5400 " becomes
        /// T_ZeitSpanne(0, 0, 5400). Text that is not an integer, such as "1.5" or "", returns
        /// false and leaves Value as it was.
        /// </summary>
        protected override bool FromXmlText(string Text)
        {
            if (!int.TryParse(Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int s))
                return false;
            Value = new T_ZeitSpanne(0, 0, s);
            return true;
        }
    }

    /// <summary>
    /// One appointment: start (date and time in m_XmlZeitstempel), end time on the same day, text
    /// (Anlass), category, status, reminder, repetition, internal participants, customers and
    /// attached files.
    /// </summary>
    public class XmlElementTermin : XmlElementComplexData
    {
        public const int TERMINTYP_NORMALER_TERMIN = 0;
        public const int TERMINTYP_AUFGABE = 1;
        public const int TERMINTYP_FREIHALTEN = 2;
        /// <summary>
        /// Each value array is paired by index with the text array below it, and GetText relies on
        /// that. Both arrays must keep the same length and order.
        /// </summary>
        public static readonly int[] m_KategorieArray = { TERMINTYP_NORMALER_TERMIN, TERMINTYP_AUFGABE, TERMINTYP_FREIHALTEN };
        public static readonly string[] m_KategorieTextArray = { "Termin", "Aufgabe", "Freihalten" };

        public const int STATUS_FEST = 0;
        /// <summary>
        /// Only status 0 has a named constant; 1 and 2 appear only here, paired with their texts.
        /// </summary>
        public static readonly int[] m_StatusArray = { STATUS_FEST, 1, 2 };
        public static readonly string[] m_StatusTextArray = { "fest", "vorläufig", "abgesagt" };

        /// <summary>
        /// These six values are the repetition kinds that IstAmTag handles in its switch cases 1 to
        /// 6.
        /// </summary>
        public static readonly int[] m_WiederholungArray = { 1, 2, 3, 4, 5, 6 };
        public static readonly string[] m_WiederholungTextArray = { "täglich", "werktäglich", "14-tägig", "wöchentlich", "monatlich", "jährlich" };

        public XmlElementDataValueString m_XmlGuid = new XmlElementDataValueString("G");
        public XmlElementDataValueString m_XmlGuidWiederkehrenderTermin = new XmlElementDataValueString("GW");
        /// <summary>
        /// Holds the start date and time together; every getter reads it through GetStartLokal.
        /// </summary>
        public XmlElementDataValueZeitstempel m_XmlZeitstempel = new XmlElementDataValueZeitstempel("Z");
        /// <summary>
        /// Holds the end as a time of day only, so GetDauer measures it against the start time on
        /// the same day.
        /// </summary>
        public XmlElementDataValueZeit m_XmlEnde = new XmlElementDataValueZeit("E");
        public XmlElementDataValueString m_XmlAnlass = new XmlElementDataValueString("A");
        public XmlElementDataValueInteger m_XmlKategorie = new XmlElementDataValueInteger("K", TERMINTYP_NORMALER_TERMIN);
        public XmlElementDataValueInteger m_XmlStatus = new XmlElementDataValueInteger("S", STATUS_FEST);
        public XmlElementDataValueBoolean m_XmlErinnerung = new XmlElementDataValueBoolean("ER");
        public XmlElementDataValueZeitSpanne m_XmlErinnerungszeit = new XmlElementDataValueZeitSpanne("EZ");
        public XmlElementDataValueBoolean m_XmlTerminWiederholen = new XmlElementDataValueBoolean("W");
        public XmlElementDataValueDatum m_XmlDatumStart = new XmlElementDataValueDatum("WS");
        public XmlElementDataValueDatum m_XmlDatumEnde = new XmlElementDataValueDatum("WE");
        /// <summary>
        /// Defaults to 4, which IstAmTag treats as a weekly repetition.
        /// </summary>
        public XmlElementDataValueInteger m_ArtWiederholung = new XmlElementDataValueInteger("WA", 4);
        public XmlElementValueList_ComplexData<XMLElementNutzer> m_XmlNutzerArray = new XmlElementValueList_ComplexData<XMLElementNutzer>("NUAR", "IT");
        public XmlElementValueList_ComplexData<XmlElementKunde> m_XmlKundenArray = new XmlElementValueList_ComplexData<XmlElementKunde>("KUAR", "IT");
        public XmlElementValueList_String m_XmlDokumente = new XmlElementValueList_String("DOK");
        public XmlElementValueList_String m_XmlSonstigeDateien = new XmlElementValueList_String("SDA");

        public XmlElementTermin() : base("")
        {
        }

        /// <summary>
        /// Neither bSave nor Version is consulted, so the same seventeen components are registered
        /// for every load and save.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlGuid);
            AddXmlElement(m_XmlGuidWiederkehrenderTermin);
            AddXmlElement(m_XmlZeitstempel);
            AddXmlElement(m_XmlEnde);
            AddXmlElement(m_XmlAnlass);
            AddXmlElement(m_XmlKategorie);
            AddXmlElement(m_XmlStatus);
            AddXmlElement(m_XmlErinnerung);
            AddXmlElement(m_XmlErinnerungszeit);
            AddXmlElement(m_XmlTerminWiederholen);
            AddXmlElement(m_XmlDatumStart);
            AddXmlElement(m_XmlDatumEnde);
            AddXmlElement(m_ArtWiederholung);
            AddXmlElement(m_XmlNutzerArray);
            AddXmlElement(m_XmlKundenArray);
            AddXmlElement(m_XmlDokumente);
            AddXmlElement(m_XmlSonstigeDateien);
        }

        /// <summary>The start in local time (the file holds it in UTC).</summary>
        DateTime GetStartLokal()
        {
            DateTime z = m_XmlZeitstempel.Value;
            // Only a UTC timestamp is converted; a Local or Unspecified value is returned
            // unchanged.
            return z.Kind == DateTimeKind.Utc ? z.ToLocalTime() : z;
        }

        public T_Datum GetDatum()
        {
            // The date comes from the local start. With local time one hour ahead of UTC, a stored
            // 23:30 UTC start falls on the following local day.
            return new T_Datum(GetStartLokal());
        }

        public T_Zeit GetStartzeit()
        {
            DateTime z = GetStartLokal();
            // Keeps hours, minutes and seconds; any fraction of a second is dropped.
            return new T_Zeit(z.Hour, z.Minute, z.Second);
        }

        public T_ZeitSpanne GetDauer()
        {
            // Subtracts the start time from the end time on the same day, e.g. a 09:00 start with
            // a 10:30 end gives one and a half hours.
            return m_XmlEnde.Value.Sub(GetStartzeit());
        }

        public bool IstFreihalten()
        {
            return m_XmlKategorie.Value == TERMINTYP_FREIHALTEN;
        }

        /// <summary>
        /// Whether the appointment falls on Datum: its own date, or for a repetition every matching
        /// day between the repetition start and end.
        /// </summary>
        public bool IstAmTag(T_Datum Datum)
        {
            T_Datum Start = GetDatum();
            // The appointment's own date always matches, even when repetition is off or the date
            // lies outside WS to WE.
            if (Start.Compare(Datum) == 0)
                return true;
            if (!m_XmlTerminWiederholen.Value)
                return false;
            // The repetition range is inclusive at both ends.
            if (Datum.Compare(m_XmlDatumStart.Value) < 0 || Datum.Compare(m_XmlDatumEnde.Value) > 0)
                return false;
            DateTime d = new DateTime(Datum.Jahr, Datum.Monat, Datum.Tag);
            DateTime s = new DateTime(Start.Jahr, Start.Monat, Start.Tag);
            // Both dates are midnight values, so this is a whole count of days. It is negative for
            // days before the start that still lie inside the range.
            int Tage = (int)(d - s).TotalDays;
            switch (m_ArtWiederholung.Value)
            {
                case 1: return true;
                case 2: return d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday;
                // With a start on the 2nd, the 16th gives 14 days and matches, while the 9th gives
                // 7 and does not. C# keeps the sign of the remainder, so -14 also gives 0 and
                // matches.
                case 3: return Tage % 14 == 0;
                case 4: return Tage % 7 == 0;
                // Monthly means the same day number, so a start on the 31st matches only in months
                // that have a 31st.
                case 5: return d.Day == s.Day;
                case 6: return d.Day == s.Day && d.Month == s.Month;
                // An unknown kind matches only a day count of 0, the start day itself, which the
                // first check already returned true for.
                default: return Tage == 0;
            }
        }

        public string GetNutzerText()
        {
            List<string> Namen = new List<string>();
            foreach (XMLElementNutzer n in m_XmlNutzerArray.GetList())
                Namen.Add(n.GetName());
            // Names appear in list order; an empty list gives "".
            return string.Join(", ", Namen);
        }

        /// <summary>
        /// One line: "HH:mm-HH:mm text (participants)", cut to MaxLen characters.
        /// </summary>
        public string GetZeilenInfo(int MaxLen, bool bMitZeit)
        {
            StringBuilder sb = new StringBuilder();
            if (bMitZeit)
            {
                sb.Append(GetStartzeit().ToString());
                // Only ordinary appointments show an end time; tasks and blocked time show just
                // the start time.
                if (m_XmlKategorie.Value == TERMINTYP_NORMALER_TERMIN)
                    sb.Append("-").Append(m_XmlEnde.Value.ToString());
                sb.Append(" ");
            }
            if (IstFreihalten())
                sb.Append("Freihalten ");
            sb.Append(m_XmlAnlass.Value);
            string Nutzer = GetNutzerText();
            if (Nutzer.Length > 0)
                sb.Append(" (").Append(Nutzer).Append(")");
            // Line breaks become spaces before the trim, so the result stays on one line.
            string s = sb.ToString().Replace('\n', ' ').Trim();
            // Cuts to the first MaxLen characters, e.g. a 40-character line with MaxLen 30 keeps
            // characters 0 to 29.
            return s.Length > MaxLen ? s.Substring(0, MaxLen) : s;
        }

        /// <summary>yyyyMMddHHmm of the start followed by the GUID; CTerminView.GoTo finds entries by it.</summary>
        public string GetItemRefData()
        {
            // Gives 12 digits of the local start, down to the minute, followed by the GUID.
            return GetStartLokal().ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture) + m_XmlGuid.Value;
        }

        public string GetAsXMLString()
        {
            XElement e = new XElement("IT");
            WriteTo(1, e, true);
            // Output is unformatted, so two serializations of equal data produce identical
            // strings.
            return e.ToString(SaveOptions.DisableFormatting);
        }

        public bool isEqual(XmlElementTermin Other)
        {
            // A null argument gives false. Because whole serialized strings are compared, a
            // difference in any registered field, including the reminder flag, makes the
            // appointments unequal.
            return Other != null && GetAsXMLString() == Other.GetAsXMLString();
        }

        public void CopyFrom(XmlElementTermin Other)
        {
            CopyFromViaXml(Other);
        }

        public static XmlElementTermin MakeCopyOhneErinnerung(XmlElementTermin Termin)
        {
            XmlElementTermin Copy = new XmlElementTermin();
            Copy.CopyFrom(Termin);
            // Only the reminder flag is cleared; the reminder interval EZ is copied as it is.
            Copy.m_XmlErinnerung.Value = false;
            return Copy;
        }

        static string GetText(int[] Werte, string[] Texte, int Wert)
        {
            int i = Array.IndexOf(Werte, Wert);
            // A value that is not in the array is returned as its number, e.g.
            // GetStatusAsString(1) gives "vorläufig" and GetStatusAsString(7) gives "7".
            return i < 0 ? Wert.ToString() : Texte[i];
        }

        public static string GetKategorieAsString(int Kategorie)
        {
            return GetText(m_KategorieArray, m_KategorieTextArray, Kategorie);
        }

        public static string GetStatusAsString(int Status)
        {
            return GetText(m_StatusArray, m_StatusTextArray, Status);
        }

        public static string GetWiederholungAsString(int Art)
        {
            return GetText(m_WiederholungArray, m_WiederholungTextArray, Art);
        }
    }

    /// <summary>The appointment list: &lt;TRML&gt;&lt;IT&gt;...&lt;/IT&gt;...&lt;/TRML&gt;.</summary>
    public class XmlElementTerminListe : XmlElementValueList_ComplexData<XmlElementTermin>
    {
        public XmlElementTerminListe() : base("TRML", "IT")
        {
        }
    }
}
