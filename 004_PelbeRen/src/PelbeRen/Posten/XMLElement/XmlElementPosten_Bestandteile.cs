using System.Collections.Generic;
using ObbeNex.XMLHelper;

namespace PelbeRen.Posten.XMLElement
{
    /// <summary>
    /// A material of a cost item's material variant: names, unit, price per price unit, the
    /// calculation unit with its factor, the need per unit of the item and the waste in percent.
    /// (Written by h16 for 002, which books material against the order's work items.)
    /// </summary>
    public class XmlElementPosten_Material : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlBez1 = new XmlElementDataValueString("B1");
        public XmlElementDataValueString m_XmlBez2 = new XmlElementDataValueString("B2");
        public XmlElementDataValueString m_XmlMassEinheit = new XmlElementDataValueString("ME");
        public XmlElementDataValueDouble m_XmlPreis = new XmlElementDataValueDouble("P");
        public XmlElementDataValueDouble m_XmlPreisEinh = new XmlElementDataValueDouble("PE");
        public XmlElementDataValueString m_XmlKalkulationsEinheit = new XmlElementDataValueString("KE");
        public XmlElementDataValueDouble m_XmlKalkulationsFaktor = new XmlElementDataValueDouble("KF");
        public XmlElementDataValueDouble m_XmlBedarf = new XmlElementDataValueDouble("BD");
        public XmlElementDataValueDouble m_XmlVerschnitt = new XmlElementDataValueDouble("VS");

        public XmlElementPosten_Material() : base("") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlBez1);
            AddXmlElement(m_XmlBez2);
            AddXmlElement(m_XmlMassEinheit);
            AddXmlElement(m_XmlPreis);
            AddXmlElement(m_XmlPreisEinh);
            AddXmlElement(m_XmlKalkulationsEinheit);
            AddXmlElement(m_XmlKalkulationsFaktor);
            AddXmlElement(m_XmlBedarf);
            AddXmlElement(m_XmlVerschnitt);
        }
    }

    /// <summary>A machine (or subcontractor) of a cost item: name, unit, amount with currency and the need per unit of the item.</summary>
    public class XmlElementPosten_Maschine : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlBezeichnung = new XmlElementDataValueString("BZ");
        public XmlElementDataValueString m_XmlEinheit = new XmlElementDataValueString("EH");
        public XmlElementDataValueString m_XmlWaehrung = new XmlElementDataValueString("W");
        public XmlElementDataValueDouble m_XmlBetrag = new XmlElementDataValueDouble("BT");
        public XmlElementDataValueDouble m_XmlBedarf = new XmlElementDataValueDouble("BD");

        public XmlElementPosten_Maschine() : base("") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlBezeichnung);
            AddXmlElement(m_XmlEinheit);
            AddXmlElement(m_XmlWaehrung);
            AddXmlElement(m_XmlBetrag);
            AddXmlElement(m_XmlBedarf);
        }
    }

    /// <summary>One material variant of a cost item: its name and its materials.</summary>
    public class XmlElementPosten_Materialvariante : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementValueList_ComplexData<XmlElementPosten_Material> m_XmlMaterialArray = new XmlElementValueList_ComplexData<XmlElementPosten_Material>("MA", "IT");

        public XmlElementPosten_Materialvariante() : base("") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlMaterialArray);
        }

        public string GetVariantenBezeichnung()
        {
            return m_XmlName.Value;
        }
    }
}
