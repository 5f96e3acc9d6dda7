/*
 * Stores an order's contact entries, each with a name, a function, five phone fields and an email
 * address, all as strings, plus a list type for the entries. m_NameMitFunktion builds the label
 * shown for an entry.
 */
using ObbeNex.XMLHelper;
using System;

namespace LibAuftrag.XMLElement
{
    public class XmlElementTelefonnummer : XmlElementComplexData
    {
        /// <summary>
        /// XmlElementTelefonnummerArray uses this item name; the other constants are the tags of
        /// the eight values.
        /// </summary>
        public const string XMLName_MFAuftragTel_Item = "TELIT";

        public const string XMLName_MFAuftragTel_Name = "N";
        public const string XMLName_MFAuftragTel_Funktion = "F";
        public const string XMLName_MFAuftragTel_Tel1 = "T";
        public const string XMLName_MFAuftragTel_Tel2 = "T2";
        public const string XMLName_MFAuftragTel_TelMobil = "TM";
        public const string XMLName_MFAuftragTel_TelPrivat = "TP";
        public const string XMLName_MFAuftragTel_TelSonstiges = "TS";
        public const string XMLName_MFAuftragTel_EMail = "M";

        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString(XMLName_MFAuftragTel_Name);
        public XmlElementDataValueString m_XmlFunktion = new XmlElementDataValueString(XMLName_MFAuftragTel_Funktion);
        public XmlElementDataValueString m_XmlTel1 = new XmlElementDataValueString(XMLName_MFAuftragTel_Tel1);
        public XmlElementDataValueString m_XmlTel2 = new XmlElementDataValueString(XMLName_MFAuftragTel_Tel2);
        public XmlElementDataValueString m_XmlTelMobil = new XmlElementDataValueString(XMLName_MFAuftragTel_TelMobil);
        public XmlElementDataValueString m_XmlTelPrivat = new XmlElementDataValueString(XMLName_MFAuftragTel_TelPrivat);
        public XmlElementDataValueString m_XmlTelSonstiges = new XmlElementDataValueString(XMLName_MFAuftragTel_TelSonstiges);
        public XmlElementDataValueString m_XmlEMail = new XmlElementDataValueString(XMLName_MFAuftragTel_EMail);

        public XmlElementTelefonnummer() : base("") { }

        /// <summary>
        /// All eight values are registered on both load and save, independent of bSave and Version.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlFunktion);
            AddXmlElement(m_XmlTel1);
            AddXmlElement(m_XmlTel2);
            AddXmlElement(m_XmlTelMobil);
            AddXmlElement(m_XmlTelPrivat);
            AddXmlElement(m_XmlTelSonstiges);
            AddXmlElement(m_XmlEMail);
        }
        /// <summary>
        /// Adds the function in brackets only when it is non-empty, so name "Kasse" and function
        /// "Zentrale" give "Kasse (Zentrale)". An empty function gives the name alone. A null name
        /// with that function gives " (Zentrale)", because string concatenation treats null as
        /// empty.
        /// </summary>
        public string m_NameMitFunktion
        {
            get
            {
                if (string.IsNullOrEmpty(m_XmlFunktion.Value) == false)
                {
                    return (m_XmlName.Value + " (" + m_XmlFunktion.Value + ")");
                }

                return m_XmlName.Value;
            }
        }
    }

    /// <summary>
    /// List of contact entries, each written under the TELIT name.
    /// </summary>
    public class XmlElementTelefonnummerArray : XmlElementValueList_ComplexData<XmlElementTelefonnummer>
    {
        public XmlElementTelefonnummerArray() : base(XmlElementTelefonnummer.XMLName_MFAuftragTel_Item, "")
        {
        }
    }
}
