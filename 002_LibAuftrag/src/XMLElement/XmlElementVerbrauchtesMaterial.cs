/*
 * Material element extended with three fields: a consumed quantity, a source string and a service
 * GUID string, each stored under a short XML tag. UpdateComponentsForLoadOrSave adds them after
 * the base material components for both load and save. The display text joins quantity, unit and
 * both short texts with spaces. GetKurztext joins only the short texts, using a caller-chosen
 * separator.
 */
namespace LibAuftrag.XMLElement
{
    using PelbeRen.Material.XMLElement;
    using ObbeNex.XMLHelper;
    using System;
    using System.Text;
    
    
    internal class XmlElementVerbrauchtesMaterial : PelbeRen.Material.XMLElement.XmlElementMaterial
    {
        
        public const int m_AnzahlNK = 2;
        
        public XmlElementDataValueDouble m_XmlVerbrauchteMenge = new XmlElementDataValueDouble("VM", -1, 0);
        
        public XmlElementDataValueString m_XmlQuellDatei = new XmlElementDataValueString("QD");
        
        public XmlElementDataValueString m_XmlLeistungGuid = new XmlElementDataValueString("LG");
        
        public const string XMLNAME_ARRAY = "MAT";
        
        public const string XMLNAME_ITEM = "IT";
        
        /// <summary>
        /// These constants equal the literal tags in the field initializers above but are not
        /// referenced there, so renaming a tag means changing both places.
        /// </summary>
        public const string XMLNAME_MAT_VERBRAUCHMENGE = "VM";
        
        public const string XMLNAME_MAT_SRC = "QD";
        
        public const string XMLNAME_MAT_LEISTUNG_GUID = "LG";
        
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            // Base components are set up first, then the three extra elements are added, on both
            // save and load.
            base.UpdateComponentsForLoadOrSave(bSave, Version);
            this.AddXmlElement(this.m_XmlVerbrauchteMenge);
            this.AddXmlElement(this.m_XmlQuellDatei);
            this.AddXmlElement(this.m_XmlLeistungGuid);
        }
        
        public string m_DisplayText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // The quantity is formatted by FormatLocale_OhneNullenAmEnde with 2 passed as the
                // decimal count, before unit and short texts are appended.
                global::ObbeNex.Base.CCommon.AppendText(sb, global::ObbeNex.Base.CCommon.FormatLocale_OhneNullenAmEnde(this.m_XmlVerbrauchteMenge.Value, 2, true), " ");
                global::ObbeNex.Base.CCommon.AppendText(sb, this.m_XmlMasseinheit.Value, " ");
                global::ObbeNex.Base.CCommon.AppendText(sb, this.m_XmlKurztext1.Value, " ");
                global::ObbeNex.Base.CCommon.AppendText(sb, this.m_XmlKurztext2.Value, " ");
                return sb.ToString();
            }
        }
        
        public string GetKurztext(string Trenner)
        {
            StringBuilder sb = new StringBuilder();
            // Both short texts go through AppendText with the given separator.
            global::ObbeNex.Base.CCommon.AppendText(sb, this.m_XmlKurztext1.Value, Trenner);
            global::ObbeNex.Base.CCommon.AppendText(sb, this.m_XmlKurztext2.Value, Trenner);
            return sb.ToString();
        }
    }
}
