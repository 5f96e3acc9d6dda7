/*
 * Typed single values for the XML pieces: each keeps its value as the text of one element and
 * converts that text to and from T with invariant culture. ReadFrom gets the piece's own element;
 * ReadFromContainer passes an empty element when it is missing, so the default comes back. WriteTo
 * adds the element to the parent only when bWriteAll is set or the value differs from its default.
 * WriteContent writes only the bare text into an element that CopyFromViaXml hands over.
 * Subclasses supply ToXmlText and FromXmlText, and the date and time classes also replace the
 * default handling.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using ObbeNex.Base;

namespace ObbeNex.XMLHelper
{
    /// <summary>
    /// A single value stored as the text of its own element; a missing or empty element gives the
    /// default, and (unless everything is written) a default value is not written at all.
    /// </summary>
    public abstract class XmlElementDataValueBase<T> : XmlElementDataBase
    {
        /// <summary>
        /// A field rather than a property, so the TryParse calls in the subclasses can write it as
        /// an out argument; a failed parse leaves the type's zero value in it, besides the error
        /// result.
        /// </summary>
        public T Value;
        protected T m_Default;

        protected XmlElementDataValueBase(string _Name, T _Default) : base(_Name)
        {
            m_Default = _Default;
            Value = _Default;
        }

        protected abstract string ToXmlText();
        protected abstract bool FromXmlText(string Text);

        protected virtual bool IsDefault()
        {
            // The static object.Equals also compares a null Value or default without throwing;
            // Datum and Zeit replace this test because their values are objects.
            return Equals(Value, m_Default);
        }

        /// <summary>An element without content (&lt;X/&gt;) gives the default, a blank one too except for text.</summary>
        public override CSuccessResult ReadFrom(int MainVersion, XElement Parent)
        {
            // Example: <Anzahl/> or <Anzahl>  </Anzahl> for an integer both give the default; for
            // a string only <Name/> does, and <Name>  </Name> keeps the blanks.
            if (Parent.IsEmpty || (typeof(T) != typeof(string) && string.IsNullOrWhiteSpace(Parent.Value)))
            {
                Value = CreateDefault();
                return CSuccessResult.OK();
            }
            if (!FromXmlText(Parent.Value))
                return CSuccessResult.Fehler("Ungültiger Wert '" + Parent.Value + "' in Element " + m_XmlElementName);
            return CSuccessResult.OK();
        }

        /// <summary>
        /// The date and time classes override this to return a new object each time instead of
        /// sharing the null they pass as m_Default.
        /// </summary>
        protected virtual T CreateDefault()
        {
            return m_Default;
        }

        public override CSuccessResult WriteTo(int MainVersion, XElement Parent, bool bWriteAll)
        {
            // Example: an integer with default 0 and Value 0 writes nothing when bWriteAll is
            // false; reading the missing element gives 0 again, so nothing is lost.
            if (bWriteAll || !IsDefault())
                Parent.Add(new XElement(m_XmlElementName, ToXmlText()));
            return CSuccessResult.OK();
        }

        /// <summary>
        /// The caller has already made the element (e.g. "Copy" in CopyFromViaXml), so the value's
        /// own name is not written here.
        /// </summary>
        internal override CSuccessResult WriteContent(int MainVersion, XElement Own, bool bWriteAll)
        {
            Own.Value = ToXmlText();
            return CSuccessResult.OK();
        }

        public override string ToString()
        {
            return Value == null ? "" : Value.ToString();
        }
    }

    public class XmlElementDataValueString : XmlElementDataValueBase<string>
    {
        public XmlElementDataValueString(string _Name, string _Default = "") : base(_Name, _Default) { }
        /// <summary>
        /// A null Value is written as empty text.
        /// </summary>
        protected override string ToXmlText() { return Value ?? ""; }
        protected override bool FromXmlText(string Text) { Value = Text; return true; }
    }

    public class XmlElementDataValueInteger : XmlElementDataValueBase<int>
    {
        public XmlElementDataValueInteger(string _Name, int _Default = 0) : base(_Name, _Default) { }
        protected override string ToXmlText() { return Value.ToString(CultureInfo.InvariantCulture); }
        protected override bool FromXmlText(string Text)
        {
            // Example: " 42 " reads as 42; "4.2" fails because only integer style is allowed.
            return int.TryParse(Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out Value);
        }
    }

    /// <summary>Stored as 1 or 0; "true"/"false" are read as well.</summary>
    public class XmlElementDataValueBoolean : XmlElementDataValueBase<bool>
    {
        public XmlElementDataValueBoolean(string _Name, bool _Default = false) : base(_Name, _Default) { }
        protected override string ToXmlText() { return Value ? "1" : "0"; }
        protected override bool FromXmlText(string Text)
        {
            string t = Text.Trim();
            // Example: " TRUE " is trimmed and read as true; any other word, such as "ja", fails
            // and ReadFrom reports an invalid value.
            if (t == "1" || t.Equals("true", StringComparison.OrdinalIgnoreCase)) { Value = true; return true; }
            if (t == "0" || t.Equals("false", StringComparison.OrdinalIgnoreCase)) { Value = false; return true; }
            return false;
        }
    }

    /// <summary>
    /// Stored with a '.' decimal point; with _Nachkommastellen above 0 the stored text is rounded
    /// to that many places.
    /// </summary>
    public class XmlElementDataValueDouble : XmlElementDataValueBase<double>
    {
        int m_Nachkommastellen;
        public XmlElementDataValueDouble(string _Name, double _Default = 0, int _Nachkommastellen = 0) : base(_Name, _Default)
        {
            m_Nachkommastellen = _Nachkommastellen;
        }
        protected override string ToXmlText()
        {
            // Example with 2 places: 3.14159 is rounded to 3.14 and stored as "3.14"; with 0
            // places "R" keeps every digit the value needs to read back unchanged.
            double v = m_Nachkommastellen > 0 ? Math.Round(Value, m_Nachkommastellen) : Value;
            return v.ToString("R", CultureInfo.InvariantCulture);
        }
        protected override bool FromXmlText(string Text)
        {
            // Example: "3,5" becomes "3.5" and reads as 3.5, so values written with a comma are
            // accepted too.
            return double.TryParse(Text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out Value);
        }
    }

    /// <summary>Date stored as dd.MM.yyyy; an unset date (year 0) is stored as empty text.</summary>
    public class XmlElementDataValueDatum : XmlElementDataValueBase<T_Datum>
    {
        public XmlElementDataValueDatum(string _Name) : base(_Name, null)
        {
            // The base constructor got null as default, so an unset date object is set here; Value
            // is not null after construction.
            Value = CreateDefault();
        }
        protected override T_Datum CreateDefault() { return new T_Datum(0, 0, 0); }
        /// <summary>
        /// Only the year decides: any date with year 0 counts as unset, whatever its day and month.
        /// </summary>
        protected override bool IsDefault() { return Value == null || Value.Jahr == 0; }
        /// <summary>
        /// An unset date gives an element with blank text, which ReadFrom turns back into the
        /// default.
        /// </summary>
        protected override string ToXmlText() { return IsDefault() ? "" : Value.ToString(); }
        protected override bool FromXmlText(string Text)
        {
            T_Datum d = new T_Datum(0, 0, 0);
            // The text is parsed into a new object, so Value is replaced only when the parse
            // succeeds.
            if (!CSuccessResult.Success(d.InitFromString(Text)))
                return false;
            Value = d;
            return true;
        }
    }

    /// <summary>Time of day stored as HH:mm:ss.</summary>
    public class XmlElementDataValueZeit : XmlElementDataValueBase<T_Zeit>
    {
        public XmlElementDataValueZeit(string _Name) : base(_Name, null)
        {
            Value = CreateDefault();
        }
        protected override T_Zeit CreateDefault() { return new T_Zeit(0, 0, 0); }
        /// <summary>
        /// Midnight (0 seconds) counts as default, so 00:00:00 is not written unless bWriteAll is
        /// set.
        /// </summary>
        protected override bool IsDefault() { return Value == null || Value.GetSekundenSeitMitternacht() == 0; }
        protected override string ToXmlText() { return Value.ToStringMitSekunden(); }
        protected override bool FromXmlText(string Text)
        {
            T_Zeit z = new T_Zeit(0, 0, 0);
            if (!z.InitFromString(Text))
                return false;
            Value = z;
            return true;
        }
    }

    /// <summary>
    /// A point in time, stored in UTC as yyyy-MM-ddTHH:mm:ss.fffZ (the web server's format); a time
    /// without a kind counts as local time. Read values are UTC.
    /// </summary>
    public class XmlElementDataValueZeitstempel : XmlElementDataValueBase<DateTime>
    {
        const string ZeitstempelFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

        public XmlElementDataValueZeitstempel(string _Name) : base(_Name, DateTime.MinValue) { }

        public static string GetZeitstempelAsString(DateTime Zeit)
        {
            // A Local or Unspecified time is converted with ToUniversalTime, which treats
            // Unspecified as local time.
            DateTime Utc = Zeit.Kind == DateTimeKind.Utc ? Zeit : Zeit.ToUniversalTime();
            return Utc.ToString(ZeitstempelFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>Local time for display, e.g. 13.12.2026 21:43; unset gives an empty text.</summary>
        public string GetZeitstempelAlsText()
        {
            // DateTime.MinValue marks an unset time stamp.
            if (Value == DateTime.MinValue)
                return "";
            DateTime Local = Value.Kind == DateTimeKind.Utc ? Value.ToLocalTime() : Value;
            return Local.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An unset time stamp gives blank text, which reads back as MinValue.
        /// </summary>
        protected override string ToXmlText() { return Value == DateTime.MinValue ? "" : GetZeitstempelAsString(Value); }
        protected override bool FromXmlText(string Text)
        {
            // Text without a zone is taken as UTC, text with an offset is converted to UTC; either
            // way the result has Kind Utc.
            return DateTime.TryParse(Text.Trim(), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out Value);
        }
    }
}
