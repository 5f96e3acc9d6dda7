using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace PelbeRen.ZeitmgmtZeitliste.XMLElement
{
    /// <summary>One entry of the time list (the common time entry fields).</summary>
    public class XmlElementZeitlisteItem : XmlElementZeitItemBase
    {
        public XmlElementZeitlisteItem() : base("IT")
        {
        }
    }

    public class XmlElementZeitlisteItemArray : XmlElementValueList_ComplexData<XmlElementZeitlisteItem>
    {
        public XmlElementZeitlisteItemArray() : base("ZL", "IT")
        {
        }
    }
}
