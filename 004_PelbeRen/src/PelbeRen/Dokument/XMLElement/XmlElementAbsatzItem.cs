using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace PelbeRen.Dokument.XMLElement
{
    /// <summary>
    /// The position data of a paragraph: number, quantity, unit and unit price.
    /// </summary>
    public class XmlElementPosition : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlPosNr = new XmlElementDataValueString("PNR");
        public XmlElementDataValueDouble m_XmlMenge = new XmlElementDataValueDouble("MG", 0, 3);
        public XmlElementDataValueString m_XmlEinheit = new XmlElementDataValueString("EH");
        public XmlElementDataValueDouble m_XmlEinheitspreis = new XmlElementDataValueDouble("EP", 0, 2);
        /// <summary>The materials, subcontractors and machines the position needs per unit (002's demand pages).</summary>
        public XmlElementValueList_ComplexData<PelbeRen.Posten.XMLElement.XmlElementPosten_Material> m_XmlMaterialArray = new XmlElementValueList_ComplexData<PelbeRen.Posten.XMLElement.XmlElementPosten_Material>("MA", "IT");
        public XmlElementValueList_ComplexData<PelbeRen.Posten.XMLElement.XmlElementPosten_Maschine> m_XmlFremdleisterArray = new XmlElementValueList_ComplexData<PelbeRen.Posten.XMLElement.XmlElementPosten_Maschine>("FL", "IT");
        public XmlElementValueList_ComplexData<PelbeRen.Posten.XMLElement.XmlElementPosten_Maschine> m_XmlMaschinenArray = new XmlElementValueList_ComplexData<PelbeRen.Posten.XMLElement.XmlElementPosten_Maschine>("MS", "IT");

        public XmlElementPosition() : base("POS") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlPosNr);
            AddXmlElement(m_XmlMenge);
            AddXmlElement(m_XmlEinheit);
            AddXmlElement(m_XmlEinheitspreis);
            AddXmlElement(m_XmlMaterialArray);
            AddXmlElement(m_XmlFremdleisterArray);
            AddXmlElement(m_XmlMaschinenArray);
        }

        public string GetPosNrText()
        {
            return m_XmlPosNr.Value;
        }
    }

    /// <summary>
    /// One paragraph of a document. Types: 330, 101 and 102 are the heading levels down to the
    /// position (102, which carries m_XmlPosition); header paragraphs (m_XmlKopf) come before the
    /// body and hold e.g. "Stand dd.mm.yyyy".
    /// </summary>
    public class XmlElementAbsatzItem : XmlElementComplexData
    {
        public static readonly string XMLName_ABSATZ = "ABS";

        public XmlElementDataValueInteger m_XmlTyp = new XmlElementDataValueInteger("T", 0);
        public XmlElementDataValueString m_XmlText = new XmlElementDataValueString("TX");
        public XmlElementDataValueBoolean m_XmlKopf = new XmlElementDataValueBoolean("K");
        public XmlElementPosition m_XmlPosition = new XmlElementPosition();

        public XmlElementAbsatzItem() : base(XMLName_ABSATZ) { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlTyp);
            AddXmlElement(m_XmlText);
            AddXmlElement(m_XmlKopf);
            AddXmlElement(m_XmlPosition);
        }
    }

    /// <summary>
    /// A document attached to e.g. an appointment, by its file name.
    /// </summary>
    public class XmlElementAngehaengtesDokumentItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");

        public XmlElementAngehaengtesDokumentItem() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
        }
    }

    public class XmlElementAngehaengteDokumente : XmlElementValueList_ComplexData<XmlElementAngehaengtesDokumentItem>
    {
        public XmlElementAngehaengteDokumente() : base("DOKS", "IT") { }
    }

    /// <summary>
    /// A contact person of a customer with the phone number; m_XmlSelected marks the ones chosen
    /// for an appointment.
    /// </summary>
    public class XmlElementAnsprechpartner : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementDataValueString m_XmlTelefon = new XmlElementDataValueString("TEL");
        public XmlElementDataValueBoolean m_XmlSelected = new XmlElementDataValueBoolean("S");

        public XmlElementAnsprechpartner() : base("AP") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlTelefon);
            AddXmlElement(m_XmlSelected);
        }
    }

    /// <summary>
    /// A dated note.
    /// </summary>
    public class XmlElementNotizItem : XmlElementComplexData
    {
        public XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum("D");
        public XmlElementDataValueString m_XmlNotiz = new XmlElementDataValueString("N");

        public XmlElementNotizItem() : base("NOT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlNotiz);
        }
    }
}
