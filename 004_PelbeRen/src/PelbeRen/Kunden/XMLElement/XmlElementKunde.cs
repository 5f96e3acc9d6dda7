using ObbeNex.XMLHelper;
using PelbeRen.Dokument.XMLElement;

namespace PelbeRen.Kunden.XMLElement
{
    /// <summary>A customer with its contact persons.</summary>
    public class XmlElementKunde : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementValueList_ComplexData<XmlElementAnsprechpartner> m_XmlAPArray = new XmlElementValueList_ComplexData<XmlElementAnsprechpartner>("APAR", "IT");

        public XmlElementKunde() : base("")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlAPArray);
        }
    }
}
