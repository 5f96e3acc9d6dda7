/*
 * Stores an order's list of short service texts as XML. Each item holds the text, a unit, a
 * service GUID, a document name and GUID, a booked actual amount and a done flag.
 * XmlElementLeistungsKurztext registers its seven values with the base class in
 * UpdateComponentsForLoadOrSave. XmlElementLeistungsKurztexteArray keeps the items under the LKT
 * item name and counts them by their state.
 */
using PelbeRen.Dokument.XMLElement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using System;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementLeistungsKurztext : XmlElementComplexData
    {
        /// <summary>
        /// These short tags are the element names each value is written under, so changing one
        /// changes the element name in the written XML.
        /// </summary>
        public const string XMLName_LeistungsKurztext_Item = "LKT";
        public const string XMLName_LeistungsKurztext_Text = "T";
        public const string XMLName_LeistungsKurztext_Mass = "M";
        public const string XMLName_LeistungsKurztext_LeistungGuid = "LG";
        public const string XMLName_LeistungsKurztext_Doc = "D";
        public const string XMLName_LeistungsKurztext_DocGuid = "G";
        public const string XMLName_LeistungsKurztext_IstMenge = "IM";
        public const string XMLName_LeistungsKurztext_Erledigt = "E";

        public XmlElementDataValueString m_XmlKurztext = new XmlElementDataValueString(XMLName_LeistungsKurztext_Text);
        public XmlElementDataValueString m_XmlMass = new XmlElementDataValueString(XMLName_LeistungsKurztext_Mass);
        public XmlElementDataValueString m_XmlLeistungGuid = new XmlElementDataValueString(XMLName_LeistungsKurztext_LeistungGuid);
        public XmlElementDataValueString m_XmlDoc = new XmlElementDataValueString(XMLName_LeistungsKurztext_Doc);
        public XmlElementDataValueString m_XmlDocGuid = new XmlElementDataValueString(XMLName_LeistungsKurztext_DocGuid);
        public XmlElementDataValueDouble m_XmlIstMenge = new XmlElementDataValueDouble(XMLName_LeistungsKurztext_IstMenge);
        public XmlElementDataValueBoolean m_XmlLeistungErledigt = new XmlElementDataValueBoolean(XMLName_LeistungsKurztext_Erledigt);

        /// <summary>
        /// Returns a fixed placeholder when the stored text is null, empty or only whitespace, e.g.
        /// "   ". The stored value itself is left unchanged.
        /// </summary>
        internal string m_Kurztext
        {
            get
            {
                string Value = m_XmlKurztext.Value;

                if (string.IsNullOrWhiteSpace(Value))
                {
                    return "Ohne Leistungskurztext";
                }

                return Value;
            }
        }
        public XmlElementLeistungsKurztext() : base("") { }

        /// <summary>
        /// The same seven values are registered on load and on save; bSave and Version do not
        /// change the set.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlKurztext);
            AddXmlElement(m_XmlLeistungGuid);
            AddXmlElement(m_XmlDoc);
            AddXmlElement(m_XmlDocGuid);
            AddXmlElement(m_XmlMass);
            AddXmlElement(m_XmlIstMenge);
            AddXmlElement(m_XmlLeistungErledigt);
        }
    }

    internal class XmlElementLeistungsKurztexteArray : XmlElementValueList_ComplexData<XmlElementLeistungsKurztext>
    {
        public XmlElementLeistungsKurztexteArray() : base(XmlElementLeistungsKurztext.XMLName_LeistungsKurztext_Item, "")
        {
        }

        /// <summary>
        /// Counts the items whose done flag is set; an empty list gives 0.
        /// </summary>
        internal int GetCountErledigt()
        {
            int iCountErledigt = 0;

            foreach (XmlElementLeistungsKurztext i in GetList())
            {
                if (i.m_XmlLeistungErledigt.Value)
                {
                    iCountErledigt += 1;
                }
            }

            return iCountErledigt;
        }
        /// <summary>
        /// Counts only actual amounts strictly above zero, so amounts of 2.5, 0 and -1 give a count
        /// of 1.
        /// </summary>
        internal int GetCountMengeGebucht()
        {
            int iCountMengeGebucht = 0;

            foreach (XmlElementLeistungsKurztext i in GetList())
            {
                if (i.m_XmlIstMenge.Value > 0)
                {
                    iCountMengeGebucht += 1;
                }
            }

            return iCountMengeGebucht;
        }
    }
}
