using ObbeNex.XMLHelper;

namespace PelbeRen.Termine.XMLElement
{
    /// <summary>
    /// One holiday: day and month (it recurs every year), its name and kind (CFeiertagInfo).
    /// </summary>
    public class XmlElementFeiertag : XmlElementComplexData
    {
        public XmlElementDataValueInteger m_XmlTag = new XmlElementDataValueInteger("Tag");
        public XmlElementDataValueInteger m_XmlMonat = new XmlElementDataValueInteger("Monat");
        public XmlElementDataValueString m_XmlBezeichnung = new XmlElementDataValueString("Bezeichnung");
        public XmlElementDataValueInteger m_XmlFeiertagTyp = new XmlElementDataValueInteger("FeiertagTyp");

        public XmlElementFeiertag() : base("")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlTag);
            AddXmlElement(m_XmlMonat);
            AddXmlElement(m_XmlBezeichnung);
            AddXmlElement(m_XmlFeiertagTyp);
        }
    }

    /// <summary>
    /// The holiday list: &lt;FTL&gt;&lt;IT&gt;...&lt;/IT&gt;...&lt;/FTL&gt;, in the holiday file and in the
    /// server's XamFeiertage answer alike.
    /// </summary>
    public class XmlElementFeiertagDoc : XmlElementValueList_ComplexData<XmlElementFeiertag>
    {
        public XmlElementFeiertagDoc() : base("FTL", "IT")
        {
        }
    }
}
