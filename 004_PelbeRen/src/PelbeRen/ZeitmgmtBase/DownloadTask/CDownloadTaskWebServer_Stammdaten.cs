using FenveLio.DownloadTask;
using FenveLio.XMLElement;
using ObbeNex.Download;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtBase.WebServerDataXml;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.ZeitmgmtBase.DownloadTask
{
    /// <summary>Answer of a master-data command: FileInfo and, when the server's copy is newer, the document's data.</summary>
    public class CWebServerDataXml_Stammdaten : CWebServerDataXml
    {
        public XMLElementFileInfo m_XmlFileInfo = new XMLElementFileInfo();
        public CDocument m_Doc;

        public CWebServerDataXml_Stammdaten(CDownloadTask _DownloadTask, CDocument _Doc) : base(_DownloadTask)
        {
            m_Doc = _Doc;
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlFileInfo);
            Root.AddXmlElement(m_Doc);
        }
    }

    /// <summary>
    /// Fetches one master-data document; the UTC time of the local file is sent as "Zeitstempel"
    /// (not on a full reset), so the server sends the data only when its copy is newer.
    /// </summary>
    public abstract class CDownloadTaskWebServer_Stammdaten<TDoc> : CDownloadTaskWebServer_MitDocZeitstempel where TDoc : CSimpleOnlyDataDocument, new()
    {
        /// <summary>The received data, in a document of the type.</summary>
        public TDoc m_Doc = new TDoc();
        CWebServerDataXml m_Data;

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            AddUTCZeitstempel(new TDoc(), HttpPostDataEntityArray, bResetAll);
            return true;
        }

        protected virtual CWebServerDataXml CreateData() { return new CWebServerDataXml_Stammdaten(this, m_Doc); }

        protected override CWebServerDataXml GetData() { return m_Data = m_Data ?? CreateData(); }

        /// <summary>Whether the server sent newer data.</summary>
        public virtual bool SrcIsOlder() { return ((CWebServerDataXml_Stammdaten)GetData()).m_XmlFileInfo.m_XmlSrcIsOlder.Value; }

        /// <summary>Moves the received data into m_Doc (the data already sits there by default).</summary>
        public virtual void UebernehmeDaten() { }
    }

    public class CDownloadTaskWebServer_Nutzer : CDownloadTaskWebServer_Stammdaten<CNutzerDoc>
    {
        protected override string GetCommand() { return "XamNutzer"; }
    }

    public class CDownloadTaskWebServer_Baustellen : CDownloadTaskWebServer_Stammdaten<CBaustellenDoc>
    {
        protected override string GetCommand() { return "XamBaustellen"; }
    }

    public class CDownloadTaskWebServer_Maschinen : CDownloadTaskWebServer_Stammdaten<CMaschinenDoc>
    {
        protected override string GetCommand() { return "XamMaschinen"; }
    }

    /// <summary>The time master data arrive as CWebServerDataXml_StammdatenZeit.</summary>
    public class CDownloadTaskWebServer_StammdatenZeit : CDownloadTaskWebServer_Stammdaten<CStammdatenZeitDoc>
    {
        protected override string GetCommand() { return "XamStammdatenZeit"; }

        protected override CWebServerDataXml CreateData() { return new CWebServerDataXml_StammdatenZeit(this); }

        CWebServerDataXml_StammdatenZeit Data => (CWebServerDataXml_StammdatenZeit)GetData();

        public override bool SrcIsOlder() { return Data.m_XmlFileInfo.m_XmlSrcIsOlder.Value; }

        public override void UebernehmeDaten()
        {
            m_Doc.m_DatenRegelarbeitszeiten.CopyFromViaXml(Data.m_DatenRegelarbeitszeiten);
            m_Doc.m_DatenTaetigkeiten.CopyFromViaXml(Data.m_DatenTaetigkeiten);
            m_Doc.m_StammdatenZeitmgmtXml.CopyFromViaXml(Data.m_StammdatenZeitmgmtXml);
        }
    }
}
