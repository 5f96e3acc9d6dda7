/*
 * One summary entry of the order index. It holds copies of the order's dates, people, source GUID,
 * type and site address and site ID, each as an XML element with its own short tag.
 */
using System;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace LibAuftrag.Base
{
    class CAuftragIndexDatenbankItem : CIndexDatenbankItemBase
    {
        internal XmlElementAuftragDate m_XmlAuftragDatum = new XmlElementAuftragDate();
        /// <summary>
        /// The tags "MAIT" and "BLT" keep the two person arrays apart in the XML; they have to stay
        /// different or one list would be read back into the other.
        /// </summary>
        public const string XMLName_MFAuftragSinglePersonal_Item = "MAIT";
        public const string XMLName_MFAuftragSinglePersonal_BauleiterItem = "BLT";
        public XmlElementSinglePersonArray m_XmlPersonal = new XmlElementSinglePersonArray(XMLName_MFAuftragSinglePersonal_Item);
        public XmlElementSinglePersonArray m_XmlBauleiter = new XmlElementSinglePersonArray(XMLName_MFAuftragSinglePersonal_BauleiterItem);
        internal XmlElementSinglePerson m_XmlVorarbeiter = new XmlElementSinglePerson("V");
        internal XmlElementDataValueString m_SrcGuid = new XmlElementDataValueString("G");
        /// <summary>
        /// The type defaults to 0 until a value is copied in or loaded.
        /// </summary>
        internal XmlElementDataValueInteger m_Typ = new XmlElementDataValueInteger("T", 0);
        internal XmlElementAdresse m_BstAdresse = new XmlElementAdresse();
        internal XmlElementDataValueInteger m_BstID = new XmlElementDataValueInteger("BID");

        public CAuftragIndexDatenbankItem()
        {
        }

        /// <summary>
        /// The same elements are registered whatever bSave and Version are, so one element list
        /// serves both saving and loading.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave_IndexDBItem(bool bSave, int Version)
        {
			AddXmlElement(m_XmlAuftragDatum);
			AddXmlElement(m_XmlPersonal);
			AddXmlElement(m_XmlBauleiter);
			AddXmlElement(m_XmlVorarbeiter);
			AddXmlElement(m_SrcGuid);
			AddXmlElement(m_Typ);
			AddXmlElement(m_BstAdresse);
			AddXmlElement(m_BstID);
		}
    }
}
