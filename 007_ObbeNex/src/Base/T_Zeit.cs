using System;
using System.Globalization;

namespace ObbeNex.Base
{
    /// <summary>A time of day (hour, minute, second), shown as HH:mm.</summary>
    public class T_Zeit
    {
        public int Stunde;
        public int Minute;
        public int Sekunde;

        public T_Zeit(int _Stunde, int _Minute, int _Sekunde)
        {
            Stunde = _Stunde;
            Minute = _Minute;
            Sekunde = _Sekunde;
        }

        public T_Zeit(T_Zeit Other) : this(0, 0, 0)
        {
            CopyFrom(Other);
        }

        /// <summary>The current time, seconds included (a new object each time).</summary>
        public static T_Zeit Now
        {
            get { DateTime n = DateTime.Now; return new T_Zeit(n.Hour, n.Minute, n.Second); }
        }

        public void CopyFrom(T_Zeit Other)
        {
            Stunde = Other.Stunde;
            Minute = Other.Minute;
            Sekunde = Other.Sekunde;
        }

        public bool IsValid()
        {
            return Stunde >= 0 && Stunde <= 23 && Minute >= 0 && Minute <= 59 && Sekunde >= 0 && Sekunde <= 59;
        }

        public int GetSekundenSeitMitternacht()
        {
            return Stunde * 3600 + Minute * 60 + Sekunde;
        }

        void SetSekundenSeitMitternacht(long s)
        {
            Stunde = (int)(s / 3600);
            Minute = (int)(s / 60 % 60);
            Sekunde = (int)(s % 60);
        }

        /// <summary>
        /// Moves the time forward by the span; past midnight it wraps round (23:00 plus 2 h gives
        /// 01:00), so callers see an end earlier than the start and handle it (clamp or refuse).
        /// </summary>
        public void Add(T_ZeitSpanne Spanne)
        {
            long s = GetSekundenSeitMitternacht() + Spanne.GetTotalSeconds();
            SetSekundenSeitMitternacht((s % (24 * 3600) + 24 * 3600) % (24 * 3600));
        }

        /// <summary>Adds a number of hours, e.g. 1.5 for 1:30.</summary>
        public void Add(double Stunden)
        {
            Add(new T_ZeitSpanne(Stunden));
        }

        /// <summary>The span from Other to this time (negative when Other is later).</summary>
        public T_ZeitSpanne Sub(T_Zeit Other)
        {
            return T_ZeitSpanne.FromSeconds(GetSekundenSeitMitternacht() - Other.GetSekundenSeitMitternacht());
        }

        public int Compare(T_Zeit Other)
        {
            return GetSekundenSeitMitternacht().CompareTo(Other.GetSekundenSeitMitternacht());
        }

        /// <summary>Reads HH:mm or HH:mm:ss.</summary>
        internal bool InitFromString(string Text)
        {
            string[] Teile = (Text ?? "").Trim().Split(':');
            if (Teile.Length < 2 || Teile.Length > 3)
                return false;
            int[] w = new int[3];
            for (int i = 0; i < Teile.Length; i++)
                if (!int.TryParse(Teile[i], NumberStyles.None, CultureInfo.InvariantCulture, out w[i]))
                    return false;
            T_Zeit z = new T_Zeit(w[0], w[1], w[2]);
            if (!z.IsValid())
                return false;
            CopyFrom(z);
            return true;
        }

        internal string ToStringMitSekunden()
        {
            return string.Format("{0:00}:{1:00}:{2:00}", Stunde, Minute, Sekunde);
        }

        public override string ToString()
        {
            return string.Format("{0:00}:{1:00}", Stunde, Minute);
        }
    }

    /// <summary>A duration in hours, minutes and seconds, shown as H:mm.</summary>
    public class T_ZeitSpanne
    {
        long m_Sekunden;

        public T_ZeitSpanne(int Stunden, int Minuten, int Sekunden)
        {
            m_Sekunden = Stunden * 3600L + Minuten * 60L + Sekunden;
        }

        /// <summary>From hours as a decimal number, rounded to the second (1.5 is 1:30).</summary>
        public T_ZeitSpanne(double Stunden)
        {
            m_Sekunden = (long)Math.Round(Stunden * 3600.0);
        }

        internal static T_ZeitSpanne FromSeconds(long Sekunden)
        {
            return new T_ZeitSpanne(0, 0, 0) { m_Sekunden = Sekunden };
        }

        public void CopyFrom(T_ZeitSpanne Other)
        {
            m_Sekunden = Other.m_Sekunden;
        }

        public long GetTotalSeconds()
        {
            return m_Sekunden;
        }

        public override string ToString()
        {
            long s = Math.Abs(m_Sekunden);
            return string.Format("{0}{1}:{2:00}", m_Sekunden < 0 ? "-" : "", s / 3600, s / 60 % 60);
        }
    }
}
