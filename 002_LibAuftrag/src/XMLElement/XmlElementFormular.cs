/*
 * Describes one form attached to an order by its file name and an integer usage code. From that
 * code it decides whether the form has to be filled in.
 */
using System;
using System.Collections.Generic;

using ObbeNex.XMLHelper;

using LibAuftrag.Pages;

namespace LibAuftrag.XMLElement
{
    public class XmlElementFormular : XmlElementComplexData
    {
        /// <summary>
        /// Casts the stored integer straight to T_VerwendungFormular, so codes without a matching
        /// member land in the default branch of IstAuszufuellen.
        /// </summary>
        internal  T_VerwendungFormular m_VerwendungFormular
        {
            get
            {
                return (T_VerwendungFormular)m_XmlVerwendungFormular.Value;
            }
        }

        public const string XMLName_MFAuftragFormularItem_Item = "FORMIT";
        public const string XMLName_MFAuftragFormularItem_FName = "N";
        public const string XMLName_MFAuftragFormularItem_Verwendung = "V";

        public XmlElementDataValueString m_XmlFName = new XmlElementDataValueString(XMLName_MFAuftragFormularItem_FName);
        public XmlElementDataValueInteger m_XmlVerwendungFormular = new XmlElementDataValueInteger(XMLName_MFAuftragFormularItem_Verwendung, 0);

        public XmlElementFormular()
            : base("")
        { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlFName);
            AddXmlElement(m_XmlVerwendungFormular);
        }
        /// <summary>
        /// A form for the first work record is due only while Bautagebuecher is empty. A form for
        /// every record is always due, and a form on demand or with an unknown code is never due.
        /// </summary>
        internal bool IstAuszufuellen(List<CBautagebuchListViewItemFile> Bautagebuecher)
        {
            switch (m_VerwendungFormular)
            {
                case T_VerwendungFormular.VerwendungFormular_BeiErsterArbeitsDoku:
                    return (Bautagebuecher.Count == 0);
                case T_VerwendungFormular.VerwendungFormular_BeiJederArbeitsDoku:
                    return true;
                case T_VerwendungFormular.VerwendungFormular_BeiBedarf:
                    return false;
                default:
                    return false;
            }
        }
    }
}
