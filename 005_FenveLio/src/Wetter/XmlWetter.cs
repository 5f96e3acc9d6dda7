/*
 * Defines the XML mapping for weather data. A result item holds a date, a time range, temperature,
 * wind, air pressure, humidity and precipitation values, each with a unit string, plus an integer
 * icon reference. A provider holds a name and a list of available actions. Each class creates its
 * value elements once as fields with short tag names and registers them in
 * UpdateComponentsForLoadOrSave, which serves both loading and saving. Both classes are
 * constructed with an empty element name.
 */
using System;
using ObbeNex.XMLHelper;


namespace FenveLio.Wetter
{
    //=========================================================
    public class XmlWetterErgebnisItem : XmlElementComplexData
    //---------------------------------------------------------
    {
        /// <summary>
        /// Short tag names as they appear in the XML. Changing one breaks the reading of data
        /// written with the old tag.
        /// </summary>
        private static readonly string XMLName_WetterErgebnisItem_Datum = "DT";
        private static readonly string XMLName_WetterErgebnisItem_ZeitFrom = "ZF";
        private static readonly string XMLName_WetterErgebnisItem_ZeitTo = "ZT";
        private static readonly string XMLName_WetterErgebnisItem_TemperaturVon = "TF";
        private static readonly string XMLName_WetterErgebnisItem_TemperaturBis = "TB";
        private static readonly string XMLName_WetterErgebnisItem_TemperaturEinheit = "TE";
        private static readonly string XMLName_WetterErgebnisItem_WindRichtung = "WR";
        private static readonly string XMLName_WetterErgebnisItem_WindGeschwindigkeitInKm = "WG";
        private static readonly string XMLName_WetterErgebnisItem_LuftdruckHoehe = "DH";
        private static readonly string XMLName_WetterErgebnisItem_LuftdruckEinheit = "DE";
        private static readonly string XMLName_WetterErgebnisItem_LuftfeuchtigkeitHoehe = "FH";
        private static readonly string XMLName_WetterErgebnisItem_LuftfeuchtigkeitEinheit = "FE";
        private static readonly string XMLName_WetterErgebnisItem_NiederschlagVon = "NV";
        private static readonly string XMLName_WetterErgebnisItem_NiederschlagBis = "NB";
        private static readonly string XMLName_WetterErgebnisItem_NiederschlagEinheit = "NE";
        private static readonly string XMLName_WetterErgebnisItem_WetterIconReferenz = "IR";

        /// <summary>
        /// The fields are internal, so code outside this assembly cannot reach the individual
        /// values of an item.
        /// </summary>
        internal XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum(XMLName_WetterErgebnisItem_Datum);
        internal XmlElementDataValueZeit m_XmlZeitFrom = new XmlElementDataValueZeit(XMLName_WetterErgebnisItem_ZeitFrom);
        internal XmlElementDataValueZeit m_XmlZeitTo = new XmlElementDataValueZeit(XMLName_WetterErgebnisItem_ZeitTo);
        /// <summary>
        /// Every numeric measurement uses the same two extra constructor arguments, so they all
        /// behave alike.
        /// </summary>
        internal XmlElementDataValueDouble m_XmlTemperaturVon = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_TemperaturVon, -1, 0);
        internal XmlElementDataValueDouble m_XmlTemperaturBis = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_TemperaturBis, -1, 0);
        internal XmlElementDataValueString m_XmlTemperaturEinheit = new XmlElementDataValueString(XMLName_WetterErgebnisItem_TemperaturEinheit);
        internal XmlElementDataValueDouble m_XmlWindGeschwindigkeitInKm = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_WindGeschwindigkeitInKm, -1, 0);
        internal XmlElementDataValueString m_XmlWindRichtung = new XmlElementDataValueString(XMLName_WetterErgebnisItem_WindRichtung);
        internal XmlElementDataValueDouble m_XmlLuftdruckHoehe = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_LuftdruckHoehe, -1, 0);
        internal XmlElementDataValueString m_XmlLuftdruckEinheit = new XmlElementDataValueString(XMLName_WetterErgebnisItem_LuftdruckEinheit);
        internal XmlElementDataValueDouble m_XmlLuftfeuchtigkeitHoehe = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_LuftfeuchtigkeitHoehe, -1, 0);
        internal XmlElementDataValueString m_XmlLuftfeuchtigkeitEinheit = new XmlElementDataValueString(XMLName_WetterErgebnisItem_LuftfeuchtigkeitEinheit);
        internal XmlElementDataValueDouble m_XmlNiederschlagVon = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_NiederschlagVon, -1, 0);
        internal XmlElementDataValueDouble m_XmlNiederschlagBis = new XmlElementDataValueDouble(XMLName_WetterErgebnisItem_NiederschlagBis, -1, 0);
        internal XmlElementDataValueString m_XmlNiederschlagEinheit = new XmlElementDataValueString(XMLName_WetterErgebnisItem_NiederschlagEinheit);
        /// <summary>
        /// The icon reference is an integer element, unlike the other measurements, which are
        /// doubles.
        /// </summary>
        internal XmlElementDataValueInteger m_XmlWetterIconReferenz = new XmlElementDataValueInteger(XMLName_WetterErgebnisItem_WetterIconReferenz, 0);

        //-------------------------------------------------
        public XmlWetterErgebnisItem()
            : base("")
        //-------------------------------------------------
        {
        }


        //-------------------------------------------------
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        //-------------------------------------------------
        {
            // The same method runs for loading and saving; bSave and Version are not used, so
            // every version reads and writes the same set of elements.
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlZeitFrom);
            AddXmlElement(m_XmlZeitTo);
            AddXmlElement(m_XmlTemperaturVon);
            AddXmlElement(m_XmlTemperaturBis);
            AddXmlElement(m_XmlTemperaturEinheit);
            // Registration order, not field order, decides the element order: wind speed comes
            // before wind direction here.
            AddXmlElement(m_XmlWindGeschwindigkeitInKm);
            AddXmlElement(m_XmlWindRichtung);
            AddXmlElement(m_XmlLuftdruckHoehe);
            AddXmlElement(m_XmlLuftdruckEinheit);
            AddXmlElement(m_XmlLuftfeuchtigkeitHoehe);
            AddXmlElement(m_XmlLuftfeuchtigkeitEinheit);
            AddXmlElement(m_XmlNiederschlagVon);
            AddXmlElement(m_XmlNiederschlagBis);
            AddXmlElement(m_XmlNiederschlagEinheit);
            AddXmlElement(m_XmlWetterIconReferenz);
        }
    }


    //=========================================================
    public class XmlWetterProvider : XmlElementComplexData
    //---------------------------------------------------------
    {
        /// <summary>
        /// Tag names for the provider's name and its list of actions.
        /// </summary>
        private static readonly string XMLName_Wetter_Provider_Name = "N";
        private static readonly string XMLName_Wetter_Provider_VerfuegbareAktionen = "WA";

        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString(XMLName_Wetter_Provider_Name);
        /// <summary>
        /// The actions are a list of strings under "WA", so a provider can offer any number of
        /// actions, including none.
        /// </summary>
        public XmlElementValueList_String m_XmlAktionen = new XmlElementValueList_String(XMLName_Wetter_Provider_VerfuegbareAktionen, "");

        //-------------------------------------------------
        public XmlWetterProvider()
            : base("")
        //-------------------------------------------------
        {
        }


        //-------------------------------------------------
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        //-------------------------------------------------
        {
            // As for the result item, one registration serves both load and save, and the name
            // comes before the actions.
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlAktionen);
        }

    }
}
