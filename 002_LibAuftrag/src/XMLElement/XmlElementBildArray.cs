/*
 * List of XmlElementBild entries, stored under the entry name XmlElementBild provides.
 */
using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    /// <summary>
    /// Liste von XmlElementBild
    /// </summary>
    public class XmlElementBildArray : XmlElementValueList_ComplexData<XmlElementBild>
    {
        public XmlElementBildArray()
            : base(XmlElementBild.XMLName_MFAuftragBild_Item, "")
        { }
    }
}
