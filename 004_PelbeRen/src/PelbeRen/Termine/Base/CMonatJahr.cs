using System;

namespace PelbeRen.Termine.Base
{
    /// <summary>
    /// A calendar month (year and month), used to address the month caches of the planners.
    /// </summary>
    public class CMonatJahr
    {
        public int Jahr;
        public int Monat;

        public CMonatJahr(int _Jahr, int _Monat)
        {
            Jahr = _Jahr;
            Monat = _Monat;
        }

        public CMonatJahr(CMonatJahr Other) : this(Other.Jahr, Other.Monat)
        {
        }

        /// <summary>Adds months (negative values go back); the year rolls over.</summary>
        public void Add(int Monate)
        {
            int n = Jahr * 12 + (Monat - 1) + Monate;
            Jahr = n / 12;
            Monat = n % 12 + 1;
        }

        public void Incr()
        {
            Add(1);
        }

        /// <summary>Negative when this month is earlier.</summary>
        public int Compare(CMonatJahr Other)
        {
            return (Jahr * 12 + Monat).CompareTo(Other.Jahr * 12 + Other.Monat);
        }

        public override string ToString()
        {
            return string.Format("{0:0000}_{1:00}", Jahr, Monat);
        }
    }
}
