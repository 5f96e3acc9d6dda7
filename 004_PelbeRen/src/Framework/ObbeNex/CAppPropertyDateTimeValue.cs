using ObbeNex.Base;

namespace ObbeNex.Data
{
    /// <summary>
    /// A date with a time of day, shown as "dd.MM.yyyy HH:mm".
    /// </summary>
    public class CAppPropertyDateTimeValue
    {
        public T_Datum m_Datum;
        public T_Zeit m_Zeit;

        public string GetContentString()
        {
            return string.Format("{0:00}.{1:00}.{2:0000} {3:00}:{4:00}", m_Datum.Tag, m_Datum.Monat, m_Datum.Jahr, m_Zeit.Stunde, m_Zeit.Minute);
        }
    }
}
