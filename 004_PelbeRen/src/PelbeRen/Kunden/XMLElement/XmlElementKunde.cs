/*
 * Describes a customer record for XML load and save: a name, a phone number and a list of contact
 * persons, each registered under its own tag.
 */
using ObbeNex.XMLHelper;
using PelbeRen.Dokument.XMLElement;

namespace PelbeRen.Kunden.XMLElement
{
    /// <summary>A customer with its phone number and its contact persons.</summary>
    public class XmlElementKunde : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementDataValueString m_XmlTelefon = new XmlElementDataValueString("TEL");
        public XmlElementValueList_ComplexData<XmlElementAnsprechpartner> m_XmlAPArray = new XmlElementValueList_ComplexData<XmlElementAnsprechpartner>("APAR", "IT");

        public XmlElementKunde() : base("")
        {
        }

        /// <summary>
        /// Loading and saving both go through this registration (bSave tells which), so a new field
        /// needs a line here too.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlTelefon);
            AddXmlElement(m_XmlAPArray);
        }
    }
}
