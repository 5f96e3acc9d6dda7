/*
 * Fetches time sheets from the web server and uploads one changed sheet back to it. The fetch task
 * posts the command "XamStdZettel" with the UTC time of the local CStdZettelDoc file, and the
 * answer is parsed through m_Data into m_XmlListe. The upload task serializes one pending change
 * item into the "Data" post field and reads the server's "R" answer into CResultData. Both tasks
 * create their answer object lazily in GetData and reuse it afterwards. In both, InitHttpPostData
 * adds its own fields only after the base has added its fields and succeeded.
 */
using System.Xml.Linq;
using FenveLio.DownloadTask;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.WebServerDataXml;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using PlattformSpecific.Download;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.ZeitmgmtStdZettel.DownloadTask
{
    /// <summary>
    /// Fetches the time sheets of the login ("XamStdZettel"); the UTC time of the local file goes
    /// along as "Zeitstempel", and the answer tells with "ZeitlisteModified" whether the list changed.
    /// </summary>
    public class CDownloadTaskWebServer_StdZettel : CDownloadTaskWebServer_MitDocZeitstempel
    {
        /// <summary>
        /// Target list for the parsed answer: GetData passes it to m_Data, so after a fetch the
        /// received sheets are read from here.
        /// </summary>
        public XmlElementValueList_ComplexData<XmlElementStdZettelItem> m_XmlListe = new XmlElementValueList_ComplexData<XmlElementStdZettelItem>("STDZ", "IT");
        public CWebServerDataXml_ZeitmgmtBase<XmlElementStdZettelItem> m_Data;

        protected override string GetCommand() { return "XamStdZettel"; }

        protected override CWebServerDataXml GetData()
        {
            // Created on the first call and reused after that, so the modified flag and the list
            // read after the download belong to the same object that parsed the answer.
            return m_Data = m_Data ?? new CWebServerDataXml_ZeitmgmtBase<XmlElementStdZettelItem>(this, m_XmlListe);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            // If the base fails, its Fehlermeldung is kept and no time stamp is added.
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // A new CStdZettelDoc only serves to find the local file whose UTC time is sent;
            // bResetAll is passed through unchanged from the base.
            AddUTCZeitstempel(new CStdZettelDoc(), HttpPostDataEntityArray, bResetAll);
            return true;
        }
    }

    /// <summary>The server's answer to an upload: "R" with success "S", error "F" and warning "W".</summary>
    public class CWebServerDataXml_StdZettelUpdateAtServer : CWebServerDataXml
    {
        /// <summary>
        /// Filled when the answer is parsed; success starts as false and the two texts start empty.
        /// </summary>
        public CResultData m_Result = new CResultData();

        public CWebServerDataXml_StdZettelUpdateAtServer(CDownloadTask _DownloadTask) : base(_DownloadTask) { }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            // The base components are registered first, then the "R" block.
            Root.AddXmlElement(m_Result);
        }

        public class CResultData : XmlElementComplexData
        {
            public XmlElementDataValueBoolean m_XmlSuccess = new XmlElementDataValueBoolean("S", false);
            public XmlElementDataValueString m_XmlFehler = new XmlElementDataValueString("F");
            public XmlElementDataValueString m_XmlWarnung = new XmlElementDataValueString("W");

            public CResultData() : base("R") { }

            /// <summary>
            /// All three values are registered whatever bSave and Version are.
            /// </summary>
            protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
            {
                AddXmlElement(m_XmlSuccess);
                AddXmlElement(m_XmlFehler);
                AddXmlElement(m_XmlWarnung);
            }
        }
    }

    /// <summary>Sends one new, changed or deleted time sheet ("XamStdZettelUpdateAtServer") as XML in "Data".</summary>
    public class CDownloadTaskWebServer_StdZettelUpdateAtServer : CDownloadTaskWebServer_XmlDoc
    {
        public CWebServerDataXml_StdZettelUpdateAtServer m_XmlData;
        public XmlElementStdZettelUpdateAtServerItem m_XmlUpdateItem;

        /// <summary>
        /// Leaves m_XmlUpdateItem null, so it must be set before InitHttpPostData runs, which calls
        /// WriteTo on it.
        /// </summary>
        public CDownloadTaskWebServer_StdZettelUpdateAtServer() : this(null) { }

        public CDownloadTaskWebServer_StdZettelUpdateAtServer(XmlElementStdZettelUpdateAtServerItem _XmlUpdateItem)
        {
            m_XmlUpdateItem = _XmlUpdateItem;
        }

        protected override string GetCommand() { return "XamStdZettelUpdateAtServer"; }

        protected override CWebServerDataXml GetData() { return m_XmlData = m_XmlData ?? new CWebServerDataXml_StdZettelUpdateAtServer(this); }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // Temporary wrapper: the item is written as a child of it, and only that child is then
            // turned into text.
            var Parent = new XElement("Data");
            m_XmlUpdateItem.WriteTo(1, Parent, true);
            // FirstNode.ToString() gives the item element's XML without the "Data" wrapper, and
            // this text is the value of the post field "Data".
            HttpPostDataEntityArray.AddPostData("Data", Parent.FirstNode.ToString());
            return true;
        }
    }
}
