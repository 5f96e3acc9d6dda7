using ObbeNex.XMLHelper;

namespace PelbeRen.XMLElement
{
    /// <summary>The folder tree of a master-data file: "SB" of "IT" entries (ID, parent ID, name).</summary>
    public class XmlElementStrukturbaum : XmlElementValueList_ComplexData<XmlElementStrukturbaumItem>
    {
        public XmlElementStrukturbaum() : base("SB", "IT") { }
    }
}
