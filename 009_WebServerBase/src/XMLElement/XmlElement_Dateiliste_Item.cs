using ObbeNex.XMLHelper;

namespace WebServerBase.XMLElement
{
    /// <summary>
    /// One entry of a server file list: &lt;IT&gt;&lt;N&gt;name without extension&lt;/N&gt;&lt;Z&gt;UTC
    /// time&lt;/Z&gt;&lt;G&gt;size&lt;/G&gt;&lt;D&gt;1 for a folder&lt;/D&gt;&lt;SD&gt;entries of the folder&lt;/SD&gt;&lt;/IT&gt;.
    /// </summary>
    public class XmlElement_Dateiliste_Item : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlFName = new XmlElementDataValueString("N");
        public XmlElementDataValueZeitstempel m_XmlZeitstempel = new XmlElementDataValueZeitstempel("Z");
        public XmlElementDataValueInteger m_XmlGroesse = new XmlElementDataValueInteger("G", 0);
        public XmlElementDataValueBoolean m_XmlIsDirectory = new XmlElementDataValueBoolean("D", false);
        public XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item> m_SubDirArray = new XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item>("SD", "IT");

        /// <summary>Not sent by the server: set by the app when a local copy exists.</summary>
        public bool m_bFileExistsLocal;

        public XmlElement_Dateiliste_Item() : base("IT")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlFName);
            AddXmlElement(m_XmlZeitstempel);
            AddXmlElement(m_XmlGroesse);
            AddXmlElement(m_XmlIsDirectory);
            AddXmlElement(m_SubDirArray);
        }
    }
}
