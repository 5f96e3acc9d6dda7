/*
 * List of XmlElementFormular entries. GetFNamen returns a new list holding each form's file name
 * in list order, with the values taken as they are.
 */
using System.Collections.Generic;

using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    public class XmlElementFormularArray : XmlElementValueList_ComplexData<XmlElementFormular>
    {
        public XmlElementFormularArray()
            : base(XmlElementFormular.XMLName_MFAuftragFormularItem_Item, "")
        { }
        public List<string> GetFNamen()
        {
            List<string> FNamen = new List<string>();
            foreach (XmlElementFormular Formular in GetList())
            {
                FNamen.Add(Formular.m_XmlFName.Value);
            }
            return FNamen;
        }
    }
}
