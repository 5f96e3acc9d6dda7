/*
 * Wraps one forecast entry as a list row and turns its raw XML values into display strings. Each
 * row keeps the shared result, its own item, and an optional icon, and the list template reads
 * these strings. Some texts, such as the station name, come from the shared result, so every row
 * shows the same value.
 */
using ObbeNex.Base;

namespace FenveLio.Wetter
{
    /// <summary>
    /// Daten eines Wetter Items: Ein Item kann mehrere Tage umfassen bzw. eine oder mehrere Stunden an einem Tag!
    /// </summary>
    public class WetterItem : CListViewItem
    {
        /// <summary>
        /// Used only to ask the page whether the place text is shown on each row.
        /// </summary>
        PageWetter m_PageWetter;
        public XmlWetterErgebnis m_SrcDaten;
        public XmlWetterErgebnisItem m_Daten;
        public XmlWetterErgebnisIconItem m_Icon;

        internal WetterItem(PageWetter _PageWetter, XmlWetterErgebnis _SrcDaten, XmlWetterErgebnisItem _Daten, XmlWetterErgebnisIconItem _Icon)
        {
            m_PageWetter = _PageWetter;
            m_SrcDaten = _SrcDaten;
            m_Daten = _Daten;
            m_Icon = _Icon;
        }
        /// <summary>
        /// Taken from the shared result, so it is identical for every row.
        /// </summary>
        public string m_OrtText { get { return m_SrcDaten.m_XmlStationName.Value; } }
        public bool m_OrtVisible { get { return m_PageWetter.OrtJeWetterItemVisible(); } }
        public string m_ZeitText
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder("");

                sb.Append(m_Daten.m_XmlDatum.Value.GetWochentagKurztext());
                sb.AppendFormat(" {0}", m_Daten.m_XmlDatum.Value.ToStringShortYear());

                // The time is added only when the item does not cover a whole day from 00:00 to
                // 23:59. A whole day shows just the weekday and date; equal from and to times show
                // one time; 06:00 to 12:00 shows both, joined by a dash.
                if (m_Daten.m_XmlZeitFrom.Value.Stunde != 0 || m_Daten.m_XmlZeitFrom.Value.Minute != 0 ||
                    m_Daten.m_XmlZeitTo.Value.Stunde != 23 || m_Daten.m_XmlZeitTo.Value.Minute != 59)
                {
                    if (m_Daten.m_XmlZeitFrom.Value.Compare(m_Daten.m_XmlZeitTo.Value) == 0)
                        sb.AppendFormat(" {0}", m_Daten.m_XmlZeitFrom.Value);
                    else
                        sb.AppendFormat(" {0}-{1}", m_Daten.m_XmlZeitFrom.Value, m_Daten.m_XmlZeitTo.Value);
                }

                return sb.ToString();
            }
        }
        public string m_IconBase64 { get {
                // A row without a matching icon yields an empty string instead of null.
                if (m_Icon == null)
                    return "";
                return m_Icon.m_XmlWetterIconBase64.Value;
            } }
        public string m_TemperaturText
        {
            get
            {
                // From and to values are compared with a tolerance of 0.1, and a match shows a
                // single value. The format rounds to whole numbers, so 12 and 15 give "12<unit> -
                // 15<unit>".
                if (CCompare.Compare(m_Daten.m_XmlTemperaturVon.Value, m_Daten.m_XmlTemperaturBis.Value, 0.1) == 0)
                    return string.Format("{0:0}{1}", m_Daten.m_XmlTemperaturVon.Value, m_Daten.m_XmlTemperaturEinheit.Value);
                else
                    return string.Format("{0:0}{1} - {2:0}{3}", m_Daten.m_XmlTemperaturVon.Value, m_Daten.m_XmlTemperaturEinheit.Value, m_Daten.m_XmlTemperaturBis.Value, m_Daten.m_XmlTemperaturEinheit.Value);
            }
        }
        public string m_RegenText
        {
            get
            {
                // Same rule as the temperature, but with one decimal, for example "0.4 <unit>".
                if (CCompare.Compare(m_Daten.m_XmlNiederschlagVon.Value, m_Daten.m_XmlNiederschlagBis.Value, 0.1) == 0)
                    return string.Format("{0:0.0} {1}", m_Daten.m_XmlNiederschlagVon.Value, m_Daten.m_XmlNiederschlagEinheit.Value);
                else
                    return string.Format("{0:0.0} {1} - {2:0.0} {3}", m_Daten.m_XmlNiederschlagVon.Value, m_Daten.m_XmlNiederschlagEinheit.Value, m_Daten.m_XmlNiederschlagBis.Value, m_Daten.m_XmlNiederschlagEinheit.Value);
            }
        }
        public string m_LuftdruckText
        {
            get
            {
                // Rounds to a whole number with at least two digits. For example, 1013.4 gives
                // "1013", and 5 gives "05".
                return string.Format("{0:00} {1}", m_Daten.m_XmlLuftdruckHoehe.Value, m_Daten.m_XmlLuftdruckEinheit.Value);
            }
        }
        public string m_LuftfeuchtigkeitText
        {
            get
            {
                return string.Format("{0:0} {1}", m_Daten.m_XmlLuftfeuchtigkeitHoehe.Value, m_Daten.m_XmlLuftfeuchtigkeitEinheit.Value);
            }
        }
        public string m_WindText
        {
            get
            {
                // The unit "km/h" is fixed in the format, and the direction value follows it as
                // given.
                return string.Format("{0:0} km/h {1}", m_Daten.m_XmlWindGeschwindigkeitInKm.Value, m_Daten.m_XmlWindRichtung.Value);
            }
        }
    }
}
