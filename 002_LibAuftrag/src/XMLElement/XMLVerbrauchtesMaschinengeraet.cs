/*
 * Records a machine booked on an order: the base machine item plus the GUID of the service it was
 * booked for. A list type counts the bookings per service GUID.
 */
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;
using ObbeNex.XMLHelper;
using System;
using System.Text;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementVerbrauchteMaschine : XmlElementMaschinenItem
    {
        public const string XMLNAME_ARRAY   = "MASCH";
        public const string XMLNAME_ITEM    = "IT";

        public const string XMLNAME_MASCH_LEISTUNG_GUID = "LG";

        /// <summary>
        /// The base values are registered first, followed by the service GUID.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            base.UpdateComponentsForLoadOrSave(bSave, Version);

            AddXmlElement(m_XmlLeistungGuid);
        }        
        /// <summary>
        /// Joins the demand, unit and name with spaces through CCommon.AppendText.
        /// FormatLocale_OhneNullenAmEnde formats the demand using m_AnzahlNK decimals.
        /// </summary>
        public string m_DisplayText
        {
            get
            {
                System.Text.StringBuilder Text = new System.Text.StringBuilder();                

                ObbeNex.Base.CCommon.AppendText(Text, ObbeNex.Base.CCommon.FormatLocale_OhneNullenAmEnde(m_XmlBedarf.Value, m_AnzahlNK, true), " ");
                ObbeNex.Base.CCommon.AppendText(Text, m_XmlEinheit.Value, " ");
                ObbeNex.Base.CCommon.AppendText(Text, m_XmlBezeichnung.Value, " ");

                return Text.ToString();
            }
        }

        public XmlElementDataValueString m_XmlLeistungGuid = new XmlElementDataValueString(XMLNAME_MASCH_LEISTUNG_GUID);

        public XmlElementVerbrauchteMaschine()
        {
        }

        /// <summary>
        /// This field is static, so one setting applies to the display text of every instance.
        /// </summary>
        public static int m_AnzahlNK = 2;
    }

    internal class XmlElementVerbrauchteMaschinenArray: XmlElementValueList_ComplexData<XmlElementVerbrauchteMaschine>
    {
        public XmlElementVerbrauchteMaschinenArray() : base(XmlElementVerbrauchteMaschine.XMLNAME_ARRAY, XmlElementVerbrauchteMaschine.XMLNAME_ITEM)
        {
        }

        /// <summary>
        /// Compares with string.Equals, which is ordinal and case-sensitive; no match gives 0.
        /// </summary>
        public int GetAnzahlBuchungenFuer(string LeistungGuid)
        {
            int iRetCount = 0;

            foreach (XmlElementVerbrauchteMaschine i in GetList())
            {
                if (i.m_XmlLeistungGuid.Value.Equals(LeistungGuid))
                {
                    iRetCount++;
                }
            }
            return iRetCount;
        }
    }
}
