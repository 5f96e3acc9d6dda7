/*
 * Holds one named form, with its name in "N" and its item list, both registered for load and save,
 * and a list type of such forms.
 */
using ObbeNex.XMLHelper;
using System;

namespace LibAuftrag.MobilFormular
{ 
    class CPDFAuftragsDokuFormular : XmlElementComplexData
    {
        internal const string PDFAuftragsDokuFormular = "Form";
        internal const string PDFAuftragsDokuFormular_Item = "IT";
        internal const string PDFAuftragsDokuFormular_FName = "N";
        public XmlElementDataValueString m_XmlFName = new XmlElementDataValueString(PDFAuftragsDokuFormular_FName);
        public CPDFMobilFormularItemArray m_FormularItemArray;


        /// <summary>
        /// Passes a new empty item array, so a form made this way always has a list to load into.
        /// </summary>
        public CPDFAuftragsDokuFormular() : this("", new CPDFMobilFormularItemArray())
        {
        }

        public CPDFAuftragsDokuFormular(string FName = "", CPDFMobilFormularItemArray _Array = null) : base("")  
        {
            m_XmlFName.Value = FName;
            m_FormularItemArray = _Array;
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            base.AddXmlElement(m_XmlFName);
            base.AddXmlElement(m_FormularItemArray);
        }
    }

    class CPDFAuftragsDokuFormularArray : XmlElementValueList_ComplexData<CPDFAuftragsDokuFormular>
    {
        public CPDFAuftragsDokuFormularArray() : this("")
        {
        }
        public CPDFAuftragsDokuFormularArray(string _ListArrayName) : base(_ListArrayName, "")
        {
        }
    }
}
