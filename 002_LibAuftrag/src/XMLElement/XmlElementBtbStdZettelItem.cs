/*
 * Extends an hour-sheet entry with the GUID of a service, so its activity text can be taken from a
 * construction diary.
 */
using System;

using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementBtbStdZettelItem : XmlElementStdZettelItem
    {
        public const string XMLNAME_LEISTUNG_GUID = "LG";
        public XmlElementDataValueString m_XmlLeistungGuid = new XmlElementDataValueString(XMLNAME_LEISTUNG_GUID);

        /// <summary>
        /// Not registered as an XML child, so it is never loaded or saved and must be set by the
        /// caller. While it is null, the base activity text is used.
        /// </summary>
        internal DocView.CBautagebuchDoc m_Bautagebuch;

        /// <summary>
        /// Registers the base entry's components first and adds the GUID on top.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            base.UpdateComponentsForLoadOrSave(bSave, Version);
            AddXmlElement(m_XmlLeistungGuid);
        }

        public override string GetTextZeile_Taetigkeit()
        {
            if ((m_Bautagebuch != null) && (!String.IsNullOrEmpty(m_XmlLeistungGuid.Value)))
            {
                return m_Bautagebuch.GetKurztext(m_XmlLeistungGuid.Value).m_Kurztext;
            }
            return base.GetTextZeile_Taetigkeit();
        }
    }
}
