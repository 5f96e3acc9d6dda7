/*
 * Gathers all extra data of an order: site ID, GUID, type, several string lists, forms, phone
 * numbers, site address, pictures, staff, services, date and change history. Each member is a
 * self-contained XML element. UpdateComponentsForLoadOrSave(Parent) registers all of them on
 * whatever complex element it is handed. The protected override passes this object itself, so the
 * same fields can be loaded and saved either as an element of their own or merged into another
 * element.
 */
using System;

using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    /// <summary>
    ///	Verwaltet die zusätzlichen XML-Daten, die zu einem Auftrag gehören.
    /// </summary>
    public class XMLElementAuftrag : XmlElementComplexData
    {
        /// <summary>
        /// Name des XML-Elementes für die Baustellen-ID in der Auftrag-Datei
        /// </summary>
        private const string XMLName_MFAuftrag_BaustellenID = "BID";
        private const string XMLName_MFAuftrag_PDF = "PDF2";
        private const string XMLName_MFAuftrag_MAT = "MAT";
        private const string XMLName_MFAuftrag_NOTIZEN = "TXT";
        private const string XMLName_MFAuftrag_TYP = "T";
        private const string XMLName_MFAuftrag_GUID = "G";
        private const string XMLName_MFAuftrag_BV = "BV";

        /// <summary>
        ///	ID der Baustelle des Auftrags.
        /// </summary>
        public XmlElementDataValueInteger m_BstID = new XmlElementDataValueInteger(XMLName_MFAuftrag_BaustellenID, 0);
        public XmlElementDataValueString m_SrcGuid = new XmlElementDataValueString(XMLName_MFAuftrag_GUID);
        public XmlElementDataValueString m_XmlBV = new XmlElementDataValueString(XMLName_MFAuftrag_BV);
        public XmlElementDataValueInteger m_Typ = new XmlElementDataValueInteger(XMLName_MFAuftrag_TYP, 0);

        public XmlElementValueList_String m_XmlNotizen = new XmlElementValueList_String(XMLName_MFAuftrag_NOTIZEN, "");
        public XmlElementValueList_String m_XmlPDF = new XmlElementValueList_String(XMLName_MFAuftrag_PDF, "");
        public XmlElementValueList_String m_XmlMaterialDatei = new XmlElementValueList_String(XMLName_MFAuftrag_MAT, "");

        public XmlElementFormularArray m_XmlFormulare = new XmlElementFormularArray();
        public XmlElementTelefonnummerArray m_TelNrArray = new XmlElementTelefonnummerArray();

        public XmlElementAdresse m_BstAdresse= new XmlElementAdresse();

        public XmlElementBildArray m_PictArray = new XmlElementBildArray();

        public XmlElementPersonalItem m_Personal = new XmlElementPersonalItem();
        public XmlElementLeistungen m_Leistungen = new XmlElementLeistungen();

        internal XmlElementAuftragDate m_XmlAuftragDatum = new XmlElementAuftragDate();
        internal XmlElementAenderungsHistorieArray m_XmlAenderungsHistorie = new XmlElementAenderungsHistorieArray();

        /// <summary>
        /// The element name defaults to an empty string when none is given.
        /// </summary>
        public XMLElementAuftrag(string _Name = "")
            : base(_Name)
        { }

        /// <summary>
        /// Adds each of the fifteen members to Parent rather than to this object. The same field
        /// objects are registered, so values loaded through another parent end up in these fields.
        /// </summary>
        internal void UpdateComponentsForLoadOrSave(XmlElementComplexData Parent)
        {
            Parent.AddXmlElement(m_BstID);
            Parent.AddXmlElement(m_XmlBV);
            Parent.AddXmlElement(m_XmlNotizen);
            Parent.AddXmlElement(m_XmlPDF);
            Parent.AddXmlElement(m_XmlMaterialDatei);
            Parent.AddXmlElement(m_SrcGuid);
            Parent.AddXmlElement(m_Typ);

            Parent.AddXmlElement(m_TelNrArray);
            Parent.AddXmlElement(m_BstAdresse);
            Parent.AddXmlElement(m_PictArray);
            Parent.AddXmlElement(m_Personal);
            Parent.AddXmlElement(m_Leistungen);
            Parent.AddXmlElement(m_XmlAuftragDatum);
            Parent.AddXmlElement(m_XmlFormulare);
            Parent.AddXmlElement(m_XmlAenderungsHistorie);
        }
        /// <summary>
        /// Hosts the fields directly on this element; bSave and Version are not passed on.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            UpdateComponentsForLoadOrSave(this);
        }
    };
}
