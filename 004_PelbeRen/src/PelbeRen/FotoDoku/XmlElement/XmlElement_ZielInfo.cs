using ObbeNex.XMLHelper;

namespace PelbeRen.FotoDoku.XmlElement
{
    /// <summary>
    /// What a photo documentation belongs to: the kind of target (Kunde, Projekt, Wartung,
    /// Reparatur) and its name as the target lists give it.
    /// </summary>
    public class XmlElement_ZielInfo : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlTyp = new XmlElementDataValueString("TY");
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");

        public XmlElement_ZielInfo(string _Name = "ZI") : base(_Name)
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlTyp);
            AddXmlElement(m_XmlName);
        }

        public bool HasData()
        {
            return !string.IsNullOrWhiteSpace(m_XmlName.Value);
        }

        /// <summary>For the list: e.g. "Projekt: P-1001".</summary>
        public string GetText()
        {
            return HasData() ? m_XmlTyp.Value + ": " + m_XmlName.Value : "nicht zugeordnet";
        }
    }
}
