/*
 * Holds the parsed server replies for three download requests. Each class passes its CDownloadTask
 * to the CWebServerDataXml base and overrides UpdateRootComponents. That override first lets the
 * base register its own root components, then appends the reply-specific elements. The holiday and
 * appointment replies both pair a file-info element with a list. The update reply is a single "R"
 * record.
 */
using FenveLio.XMLElement;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.Termine.XMLElement;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.Termine.WebServerDataXml
{
    /// <summary>
    /// Answer to XamFeiertage: FileInfo/SrcIsOlder, and the holiday list when the server's is newer.
    /// </summary>
    public class CWebServerDataXml_Feiertag : CWebServerDataXml
    {
        /// <summary>
        /// Holds the file information that comes with the holiday list.
        /// </summary>
        public XMLElementFileInfo m_XmlFileInfo = new XMLElementFileInfo();
        public XmlElementFeiertagDoc m_XmlFeiertage = new XmlElementFeiertagDoc();

        public CWebServerDataXml_Feiertag(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        /// <summary>
        /// The bSave and Version arguments go to the base unchanged; the two own elements are added
        /// whatever their values.
        /// </summary>
        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlFileInfo);
            Root.AddXmlElement(m_XmlFeiertage);
        }
    }

    /// <summary>
    /// Answer to XamTermine: FileInfo/SrcIsOlder, and all appointments of the user when the
    /// server's set is newer than the local file.
    /// </summary>
    public class CWebServerDataXml_Termine : CWebServerDataXml
    {
        public XMLElementFileInfo m_XmlFileInfo = new XMLElementFileInfo();
        public XmlElementTerminListe m_XmlTermine = new XmlElementTerminListe();

        public CWebServerDataXml_Termine(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlFileInfo);
            Root.AddXmlElement(m_XmlTermine);
        }
    }

    /// <summary>
    /// Answer to XamTerminUpdateAtServer: &lt;R&gt;&lt;S/&gt;&lt;F/&gt;&lt;W/&gt;&lt;/R&gt; - success, error text,
    /// warning text.
    /// </summary>
    public class CWebServerDataXml_TerminUpdateAtServer : CWebServerDataXml
    {
        /// <summary>
        /// One nested record carries the whole result, so it is the only element added to the root
        /// after the base components.
        /// </summary>
        public CResultData m_Result = new CResultData();

        public CWebServerDataXml_TerminUpdateAtServer(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_Result);
        }

        public class CResultData : XmlElementComplexData
        {
            public XmlElementDataValueBoolean m_XmlSuccess = new XmlElementDataValueBoolean("S", false);
            public XmlElementDataValueString m_XmlFehler = new XmlElementDataValueString("F");
            public XmlElementDataValueString m_XmlWarnung = new XmlElementDataValueString("W");

            /// <summary>
            /// The record's element name is "R"; its children S, F and W are registered in
            /// UpdateComponentsForLoadOrSave.
            /// </summary>
            public CResultData() : base("R")
            {
            }

            /// <summary>
            /// Neither bSave nor Version is consulted, so the same three children are registered
            /// for every load and save.
            /// </summary>
            protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
            {
                AddXmlElement(m_XmlSuccess);
                AddXmlElement(m_XmlFehler);
                AddXmlElement(m_XmlWarnung);
            }
        }
    }
}
