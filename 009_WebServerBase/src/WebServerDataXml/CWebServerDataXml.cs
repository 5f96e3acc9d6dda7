using System.IO;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.Zugriffsrechte;

namespace WebServerBase.WebServerDataXml
{
    /// <summary>
    /// An XML answer of the web server. The envelope is
    /// &lt;WebServerData Version="1"&gt;&lt;Status/&gt;&lt;Fehler/&gt;[&lt;SSD/&gt;]...&lt;/WebServerData&gt;;
    /// subclasses add their elements after the base ones in UpdateRootComponents.
    /// Status: 0 OK, 1 Fehler, 2 Login falsch, 3 kein Zugangsrecht, 4 Versionskonflikt.
    /// </summary>
    public class CWebServerDataXml
    {
        public const string XMLName_Root = "WebServerData";

        /// <summary>Which data kind a server sends for several files in one answer.</summary>
        public enum T_SupportBulkDownload
        {
            Keine = 0,
            Termine = 1,
            Baustellenplaner = 2,
            Abwesenheiten = 3
        }

        protected CDownloadTask m_DownloadTask;

        protected XmlElementDataValueInteger m_XmlStatus = new XmlElementDataValueInteger("Status", 0);
        protected XmlElementDataValueString m_XmlFehler = new XmlElementDataValueString("Fehler");
        /// <summary>Sent by the server when its interface data changed; stored for later runs.</summary>
        protected CServerSchnittstelleDaten m_XmlServerSchnittstelleDaten = new CServerSchnittstelleDaten();

        public CWebServerDataXml(CDownloadTask _DownloadTask)
        {
            m_DownloadTask = _DownloadTask;
        }

        public virtual void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            Root.AddXmlElement(m_XmlStatus);
            Root.AddXmlElement(m_XmlFehler);
            Root.AddXmlElement(m_XmlServerSchnittstelleDaten);
        }

        /// <summary>
        /// Reads an answer; the result is the server's Status (with its Fehler text) once the XML
        /// was read.
        /// </summary>
        public CSuccessResult LoadFrom(Stream Stream)
        {
            XmlElementRoot Root = new XmlElementRoot(XMLName_Root);
            m_XmlServerSchnittstelleDaten.m_bGelesen = false;
            UpdateRootComponents(Root, false, Root.m_Version);
            CSuccessResult Result = Root.ReadFrom(Stream);
            if (!CSuccessResult.Success(Result))
                return Result;
            if (m_XmlServerSchnittstelleDaten.m_bGelesen)
                CServerSchnittstelleDaten.Current.Uebernehmen(m_XmlServerSchnittstelleDaten);
            return GetResult();
        }

        CSuccessResult GetResult()
        {
            string Fehler = m_XmlFehler.Value;
            switch (m_XmlStatus.Value)
            {
                case 0: return CSuccessResult.OK();
                case 2: return CSuccessResult.Fehler(string.IsNullOrEmpty(Fehler) ? "Login oder Passwort falsch" : Fehler);
                case 3: return CSuccessResult.Fehler(string.IsNullOrEmpty(Fehler) ? "kein Zugangsrecht" : Fehler);
                case 4: return CSuccessResult.Fehler(string.IsNullOrEmpty(Fehler) ? "Versionskonflikt mit dem Server" : Fehler);
                default: return CSuccessResult.Fehler(string.IsNullOrEmpty(Fehler) ? "Fehler am Server (Status " + m_XmlStatus.Value + ")" : Fehler);
            }
        }
    }

    /// <summary>An answer that holds one list of items after the envelope.</summary>
    public class CWebServerDataXml_ValueList_ComplexData<T> : CWebServerDataXml where T : XmlElementComplexData, new()
    {
        protected XmlElementValueList_ComplexData<T> m_XmlValueList;

        public CWebServerDataXml_ValueList_ComplexData(CDownloadTask _DownloadTask, XmlElementValueList_ComplexData<T> _Data)
            : base(_DownloadTask)
        {
            m_XmlValueList = _Data;
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlValueList);
        }
    }

    /// <summary>
    /// The access rights answer: &lt;ZR&gt; with HD (data from the server) and one element per
    /// section holding one element per right.
    /// </summary>
    public class CWebServerDataXml_Zugangsrecht : CWebServerDataXml
    {
        public XmlElementZugangsrecht m_XmlZugangsrecht = new XmlElementZugangsrecht(new CZugangsrechtCommonBase(null));

        public CWebServerDataXml_Zugangsrecht(CDownloadTaskWebServer_Zugangsrecht _DownloadTask)
            : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlZugangsrecht);
        }
    }
}
