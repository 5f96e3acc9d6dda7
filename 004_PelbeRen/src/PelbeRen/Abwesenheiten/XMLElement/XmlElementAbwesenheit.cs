using ObbeNex.XMLHelper;
using PelbeRen.Abwesenheiten.Base;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Abwesenheiten.XMLElement
{
    /// <summary>
    /// One absence of one person on one day: its type, how much of the day it takes (1 = a whole
    /// day, 0.5 = half a day), an optional time range and an extra text. The person is stored by
    /// name and kind (1 employee, 2 external employee).
    /// </summary>
    public class XmlElementAbwesenheit : XmlElementComplexData
    {
        public XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum("D");
        public XmlElementDataValueInteger m_XmlTyp = new XmlElementDataValueInteger("T", 0);
        public XmlElementDataValueDouble m_XmlTag = new XmlElementDataValueDouble("TG", 1, 2);
        public XmlElementDataValueZeit m_XmlZeitVon = new XmlElementDataValueZeit("ZV");
        public XmlElementDataValueZeit m_XmlZeitBis = new XmlElementDataValueZeit("ZB");
        public XmlElementDataValueString m_XmlZusatztext = new XmlElementDataValueString("ZT");
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementDataValueInteger m_XmlPersonTyp = new XmlElementDataValueInteger("PT", 1);

        public XmlElementAbwesenheit() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlTyp);
            AddXmlElement(m_XmlTag);
            AddXmlElement(m_XmlZeitVon);
            AddXmlElement(m_XmlZeitBis);
            AddXmlElement(m_XmlZusatztext);
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlPersonTyp);
        }

        public string GetPersonalAlsText()
        {
            return m_XmlName.Value;
        }

        public string GetTypAlsText()
        {
            return CAbwesenheitTyp.m_Current.GetText(m_XmlTyp.Value);
        }

        /// <summary>
        /// "HH:mm-HH:mm"; empty for an absence without times.
        /// </summary>
        public string GetZeitbereichAlsText()
        {
            if (m_XmlZeitVon.Value.GetSekundenSeitMitternacht() == 0 && m_XmlZeitBis.Value.GetSekundenSeitMitternacht() == 0)
                return "";
            return m_XmlZeitVon.Value + "-" + m_XmlZeitBis.Value;
        }

        /// <summary>
        /// True when the absent person is the logged-in user, whose name carries " (M)" for an
        /// employee or " (A)" for an external employee.
        /// </summary>
        public bool IchBinBeteiligt()
        {
            string Suffix = m_XmlPersonTyp.Value == 2 ? " (A)" : " (M)";
            return CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer == m_XmlName.Value + Suffix;
        }
    }

    /// <summary>
    /// The absences of a month file (or of one download answer).
    /// </summary>
    public class XmlElementAbwesenheitenDoc : XmlElementValueList_ComplexData<XmlElementAbwesenheit>
    {
        public XmlElementAbwesenheitenDoc() : base("AWL", "IT") { }
    }
}
