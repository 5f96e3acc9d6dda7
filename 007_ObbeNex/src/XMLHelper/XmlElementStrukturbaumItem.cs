namespace ObbeNex.XMLHelper
{
    /// <summary>
    /// One folder of a master-data tree, kept in a flat list: its id, the id of its parent folder
    /// (0 at the top) and its name.
    /// </summary>
    public class XmlElementStrukturbaumItem : XmlElementComplexData
    {
        public XmlElementDataValueInteger m_XmlID = new XmlElementDataValueInteger("ID", 0);
        public XmlElementDataValueInteger m_XmlParentID = new XmlElementDataValueInteger("P", 0);
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");

        public XmlElementStrukturbaumItem() : base("")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlID);
            AddXmlElement(m_XmlParentID);
            AddXmlElement(m_XmlName);
        }
    }
}
