using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using System;
using System.Xml;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.MobilFormular
{
    /// <summary>
    /// Form document stored under the "FormXml" folder with the "mfaform.xml" extension, named by
    /// the form's FName value. Its root element is "data" and holds only the form item array.
    /// </summary>
    class CPDFMobilFormularDoc : CSimpleOnlyDataDocument
    {
        public XmlElementFormular m_Formular;

        /// <summary>
        /// Status flags for this form; nothing in this class sets them.
        /// </summary>
        public bool m_bWurdeEditiert;
        public bool m_bWurdeGeoeffnet;
        public CPDFMobilFormularItemArray m_FormularItemArray = new CPDFMobilFormularItemArray();

        public CPDFMobilFormularDoc(XmlElementFormular _Formular) : base("mfaform.xml", "FormXml", _Formular.m_XmlFName.Value)
        {
            m_Formular = _Formular;
            RootName = "data";
        }

        /// <summary>
        /// Ermittle den Projekttitel
        /// </summary>
        public override string GetProjektTitle()
        {
            return "Formular";
        }

        /// <summary>
        /// Erzeuge die Xml-Datenstruktur in Abhängigkeit der Speicherrichtung und Version
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            // The item array is the only content, read and written whatever the direction or
            // version.
            AddXmlElement(m_FormularItemArray);
        }
    }
}
