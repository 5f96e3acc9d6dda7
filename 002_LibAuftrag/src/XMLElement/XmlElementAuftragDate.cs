/*
 * Holds the scheduled date, the time window and the status of an order as integer codes plus date
 * and time values. The two type codes select which of the from/to fields count. GetDatumText and
 * GetZeitraumText turn them into display text, and GetZeitraumUhrzeit turns the time window into a
 * pair of clock times that CompareZeitraum orders by. Both type codes start at -1, which matches
 * none of the constants, so a fresh element reports no date and no time window until the codes are
 * set.
 */
using System;

using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementAuftragDate : XmlElementComplexData
    {
        private const string XMLName_MFAuftragDatum_Item = "DATE";

        private const string XMLName_MFAuftragDatum_DatumItemTyp = "DIT";
        private const string XMLName_MFAuftragDatum_ZeitraumItemTyp = "ZIT";

        private const string XMLName_MFAuftragDatum_DatumVon = "DV";
        private const string XMLName_MFAuftragDatum_DatumBis = "DB";
        private const string XMLName_MFAuftragDatum_ZeitVon = "ZV";
        private const string XMLName_MFAuftragDatum_ZeitBis = "ZB";
        private const string XMLName_MFAuftragDatum_StatusTyp = "AST";
        private const string XMLName_MFAuftragDatum_StatusGrund = "ASG";

        /// <summary>
        /// Values of m_XmlAuftragDatumItemTyp: a single date or a date range.
        /// </summary>
        internal const int AuftragDatumItemTyp_Datum = 0;
        internal const int AuftragDatumItemTyp_Zeitraum = 1;

        /// <summary>
        /// Values of m_XmlAuftragZeitraumItemTyp; 3 uses only the start time, and 4 uses both start
        /// and end time.
        /// </summary>
        internal const int AuftragZeitraumItemTyp_GanzerTag = 0;
        internal const int AuftragZeitraumItemTyp_Vormittag = 1;
        internal const int AuftragZeitraumItemTyp_Nachmittag = 2;
        internal const int AuftragZeitraumItemTyp_Uhrzeit = 3;
        internal const int AuftragZeitraumItemTyp_Zeitraum = 4;

        /// <summary>
        /// Values of m_XmlAuftragStatus, which starts as AuftragStatus_Offen.
        /// </summary>
        internal const int AuftragStatus_Offen = 0;
        internal const int AuftragStatus_Absage = 1;
        internal const int AuftragStatus_Erledigt = 2;

        public XmlElementDataValueInteger m_XmlAuftragDatumItemTyp = new XmlElementDataValueInteger(XMLName_MFAuftragDatum_DatumItemTyp, -1);
        public XmlElementDataValueInteger m_XmlAuftragZeitraumItemTyp = new XmlElementDataValueInteger(XMLName_MFAuftragDatum_ZeitraumItemTyp, -1);
        public XmlElementDataValueDatum m_XmlDatumVon = new XmlElementDataValueDatum(XMLName_MFAuftragDatum_DatumVon);
        public XmlElementDataValueDatum m_XmlDatumBis = new XmlElementDataValueDatum(XMLName_MFAuftragDatum_DatumBis);
        public XmlElementDataValueZeit m_XmlZeitVon = new XmlElementDataValueZeit(XMLName_MFAuftragDatum_ZeitVon);
        public XmlElementDataValueZeit m_XmlZeitBis = new XmlElementDataValueZeit(XMLName_MFAuftragDatum_ZeitBis);
        public XmlElementDataValueInteger m_XmlAuftragStatus = new XmlElementDataValueInteger(XMLName_MFAuftragDatum_StatusTyp, AuftragStatus_Offen);
        public XmlElementDataValueString m_XmlAuftragStatusGrund = new XmlElementDataValueString(XMLName_MFAuftragDatum_StatusGrund);

        public XmlElementAuftragDate()
            : base(XMLName_MFAuftragDatum_Item)
        { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlAuftragDatumItemTyp);
            AddXmlElement(m_XmlAuftragZeitraumItemTyp);
            AddXmlElement(m_XmlDatumVon);
            AddXmlElement(m_XmlDatumBis);
            AddXmlElement(m_XmlZeitVon);
            AddXmlElement(m_XmlZeitBis);
            AddXmlElement(m_XmlAuftragStatus);
            AddXmlElement(m_XmlAuftragStatusGrund);
        }

        /// <summary>
        /// A single date shows only DatumVon, and DatumBis is ignored. A range shows "von-bis"
        /// joined by a hyphen without spaces. -1 or any other code gives the fixed text "Kein Datum
        /// gesetzt".
        /// </summary>
        internal string GetDatumText()
        {
            switch (m_XmlAuftragDatumItemTyp.Value)
            {
                case AuftragDatumItemTyp_Datum:
                    return m_XmlDatumVon.Value.ToString();
                case AuftragDatumItemTyp_Zeitraum:
                    return m_XmlDatumVon.Value.ToString() + "-" + m_XmlDatumBis.Value.ToString();
                default:
                    return "Kein Datum gesetzt";
            }
        }
        /// <summary>
        /// The three day-part codes map to fixed words, code 3 shows the start time and code 4
        /// shows "von-bis". Any other code, including the initial -1, shows "Kein Zeitraum
        /// gesetzt".
        /// </summary>
        internal string GetZeitraumText()
        {
            switch (m_XmlAuftragZeitraumItemTyp.Value)
            {
                case AuftragZeitraumItemTyp_GanzerTag:
                    return "ganzer Tag";
                case AuftragZeitraumItemTyp_Vormittag:
                    return "Vormittag";
                case AuftragZeitraumItemTyp_Nachmittag:
                    return "Nachmittag";
                case AuftragZeitraumItemTyp_Uhrzeit:
                    return m_XmlZeitVon.Value.ToString();
                case AuftragZeitraumItemTyp_Zeitraum:
                    return m_XmlZeitVon.Value.ToString() + "-" + m_XmlZeitBis.Value.ToString();
                default:
                    return "Kein Zeitraum gesetzt";
            }
        }

        /// <summary>
        /// Maps the time-window code to clock bounds. Whole day and unknown codes span 00:00:00 to
        /// 23:59:59, morning spans 00:00:00 to 11:59:59 and afternoon 12:00:00 to 23:59:59. For a
        /// single time both bounds are the start time; for a range they are the start and end time.
        /// </summary>
        private void GetZeitraumUhrzeit(out T_Zeit von, out T_Zeit bis)
        {
            switch (m_XmlAuftragZeitraumItemTyp.Value)
            {
                case AuftragZeitraumItemTyp_GanzerTag:
                    von = new T_Zeit(0, 0, 0);
                    bis = new T_Zeit(23, 59, 59);
                    break;
                case AuftragZeitraumItemTyp_Vormittag:
                    von = new T_Zeit(0, 0, 0);
                    bis = new T_Zeit(11, 59, 59);
                    break;
                case AuftragZeitraumItemTyp_Nachmittag:
                    von = new T_Zeit(12, 0, 0);
                    bis = new T_Zeit(23, 59, 59);
                    break;
                case AuftragZeitraumItemTyp_Uhrzeit:
                    von = new T_Zeit(m_XmlZeitVon.Value);
                     bis = new T_Zeit(m_XmlZeitVon.Value);
                     break;
                case AuftragZeitraumItemTyp_Zeitraum:
                     von = new T_Zeit(m_XmlZeitVon.Value);
                     bis = new T_Zeit(m_XmlZeitBis.Value);
                     break;
                default:
                    von = new T_Zeit(0, 0, 0);
                    bis = new T_Zeit(23, 59, 59);
                    break;
            }
        }
        /// <summary>
        /// Compares only clock times, not dates, using T_Zeit.Compare: the start bounds decide
        /// first and the end bounds break ties. Example: morning and whole day both start at
        /// 00:00:00, so 11:59:59 against 23:59:59 decides. An unset code and a whole day compare
        /// equal (0).
        /// </summary>
        internal int CompareZeitraum(XmlElementAuftragDate rhs)
        {
            T_Zeit lhsVon;
            T_Zeit lhsBis;
            GetZeitraumUhrzeit(out lhsVon, out lhsBis);
            
            T_Zeit rhsVon;
            T_Zeit rhsBis;
            rhs.GetZeitraumUhrzeit(out rhsVon, out rhsBis);

            int iResult;
            iResult = lhsVon.Compare(rhsVon);
            if (iResult != 0)
                return iResult;

            iResult = lhsBis.Compare(rhsBis);
            if (iResult != 0)
                return iResult;


            return 0;
        }
        /// <summary>
        /// Unknown status codes give "???" instead of throwing.
        /// </summary>
        public static string GetAuftragStatusAsText(int Typ)
        {
            switch (Typ)
            {
                case AuftragStatus_Offen:
                    return "Offen";
                case AuftragStatus_Absage:
                    return "Absage";
                case AuftragStatus_Erledigt:
                    return "Erledigt";
                default:
                    return "???";
            }
        }
        /// <summary>
        /// Gives the same text for this element's current status code.
        /// </summary>
        public string GetAuftragStatusAsText()
        {
            return GetAuftragStatusAsText(m_XmlAuftragStatus.Value);
        }

    }
}
