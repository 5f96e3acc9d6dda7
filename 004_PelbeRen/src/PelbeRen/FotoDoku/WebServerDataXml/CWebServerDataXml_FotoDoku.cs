using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.WebServerDataXml;
using WebServerBase.XMLElement;

namespace PelbeRen.FotoDoku.WebServerDataXml
{
    /// <summary>The answer to the photo documentation upload commands: the server's ID of the record.</summary>
    public class CWebServerDataXml_FotoDoku : CWebServerDataXml
    {
        public XmlElementDataValueString m_XmlID = new XmlElementDataValueString("ID");

        public CWebServerDataXml_FotoDoku(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlID);
        }
    }

    /// <summary>
    /// The answer to XamFileNameListPRJ/MFW/REP: whether the list changed since the time sent
    /// (Modified) and, if so, the list of names (DL of IT).
    /// </summary>
    public class CWebServerDataXml_FilenameListBase : CWebServerDataXml
    {
        public XmlElementDataValueBoolean m_XmlModified = new XmlElementDataValueBoolean("Modified", false);
        public XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item> m_XmlDateiliste = new XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item>("DL", "IT");

        public CWebServerDataXml_FilenameListBase(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlModified);
            Root.AddXmlElement(m_XmlDateiliste);
        }
    }
}
