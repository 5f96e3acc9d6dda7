/*
 * Describes one picture or file attached to an order by a link and a note, both stored as string
 * children.
 */
using System;

using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    /// <summary>
    /// Beschreibt eine Datei die zusätzliche Auftragsbezogene Informationen enthalten soll.
    /// </summary>
    public class XmlElementBild : XmlElementComplexData
    {
        /// <summary>
        /// PICIT is the name XmlElementBildArray passes to its base for its entries; the element
        /// itself is created with an empty name.
        /// </summary>
        public const string XMLName_MFAuftragBild_Item = "PICIT";
        public const string XMLName_MFAuftragBild_Link = "L";
        public const string XMLName_MFAuftragBild_Notiz = "N";

        public XmlElementDataValueString m_XmlLink = new XmlElementDataValueString(XMLName_MFAuftragBild_Link);
        public XmlElementDataValueString m_XmlNotiz = new XmlElementDataValueString(XMLName_MFAuftragBild_Notiz);

        public XmlElementBild()
            : base("")
        { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlLink);
            AddXmlElement(m_XmlNotiz);
        }

    }
}
