using System;
using System.Globalization;

namespace ObbeNex.Base
{
    /// <summary>
    /// A calendar day (day, month, year). Year 0 means "not set". Shown German style as dd.MM.yyyy.
    /// </summary>
    public class T_Datum
    {
        public int Tag;
        public int Monat;
        public int Jahr;

        static readonly string[] m_WochentagKurz = { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa" };

        public T_Datum() : this(0, 0, 0) { }

        public T_Datum(int _Tag, int _Monat, int _Jahr)
        {
            Tag = _Tag;
            Monat = _Monat;
            Jahr = _Jahr;
        }

        public T_Datum(T_Datum Other) : this(0, 0, 0)
        {
            CopyFrom(Other);
        }

        public T_Datum(DateTime Zeit) : this(0, 0, 0)
        {
            InitFrom(Zeit);
        }

        /// <summary>Today (a new object each time).</summary>
        public static T_Datum Now
        {
            get { T_Datum d = new T_Datum(); d.SetCurrent(); return d; }
        }

        public void SetCurrent()
        {
            InitFrom(DateTime.Now);
        }

        /// <summary>A UTC time is taken as the local day it falls on.</summary>
        public void InitFrom(DateTime Zeit)
        {
            if (Zeit.Kind == DateTimeKind.Utc)
                Zeit = Zeit.ToLocalTime();
            Tag = Zeit.Day;
            Monat = Zeit.Month;
            Jahr = Zeit.Year;
        }

        public void CopyFrom(T_Datum Other)
        {
            if (Other == null)
            {
                Tag = Monat = Jahr = 0;
                return;
            }
            Tag = Other.Tag;
            Monat = Other.Monat;
            Jahr = Other.Jahr;
        }

        /// <summary>
        /// Reads dd.MM.yyyy (also d.M.yy, where yy means 20yy) or yyyy-MM-dd; the text must name an
        /// existing day.
        /// </summary>
        public CSuccessResult InitFromString(string Text)
        {
            string t = (Text ?? "").Trim();
            string[] Formate = { "d.M.yyyy", "d.M.yy", "yyyy-MM-dd", "yyyyMMdd" };
            if (!DateTime.TryParseExact(t, Formate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                return CSuccessResult.Fehler("Ungültiges Datum: '" + t + "' (erwartet TT.MM.JJJJ)");
            InitFrom(d);
            return CSuccessResult.OK();
        }

        public bool IsValid()
        {
            return Jahr >= 1 && Jahr <= 9999 && Monat >= 1 && Monat <= 12 && Tag >= 1 && Tag <= GetAnzahlTageMonat(Monat, Jahr);
        }

        public static int GetAnzahlTageMonat(int _Monat, int _Jahr)
        {
            return DateTime.DaysInMonth(_Jahr, _Monat);
        }

        public int GetAnzahlTageMonat()
        {
            return GetAnzahlTageMonat(Monat, Jahr);
        }

        DateTime ToDateTime()
        {
            return new DateTime(Jahr, Monat, Tag);
        }

        /// <summary>Adds days (negative values go back); month and year roll over.</summary>
        public void Add(int Tage)
        {
            InitFrom(ToDateTime().AddDays(Tage));
        }

        public void Sub(int Tage)
        {
            Add(-Tage);
        }

        public void Incr()
        {
            Add(1);
        }

        public void Decr()
        {
            Add(-1);
        }

        /// <summary>Goes back to the Monday of the same week (stays on a Monday).</summary>
        public void DecrementUntilMonday()
        {
            while (ToDateTime().DayOfWeek != DayOfWeek.Monday)
                Decr();
        }

        /// <summary>Mo, Di, Mi, Do, Fr, Sa, So; empty for an invalid date.</summary>
        public string GetWochentagKurztext()
        {
            if (!IsValid())
                return "";
            return m_WochentagKurz[(int)ToDateTime().DayOfWeek];
        }

        /// <summary>Orders by year, month, day: negative when this day is earlier.</summary>
        public int Compare(T_Datum Other)
        {
            if (Jahr != Other.Jahr) return Jahr < Other.Jahr ? -1 : 1;
            if (Monat != Other.Monat) return Monat < Other.Monat ? -1 : 1;
            if (Tag != Other.Tag) return Tag < Other.Tag ? -1 : 1;
            return 0;
        }

        public static int Compare(T_Datum lhs, T_Datum rhs)
        {
            return lhs.Compare(rhs);
        }

        public override string ToString()
        {
            return string.Format("{0:00}.{1:00}.{2:0000}", Tag, Monat, Jahr);
        }

        /// <summary>The date with a two-digit year, e.g. 06.05.24.</summary>
        public string ToStringShortYear()
        {
            return string.Format("{0:00}.{1:00}.{2:00}", Tag, Monat, Jahr % 100);
        }
    }
}
