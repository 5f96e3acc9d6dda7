using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.Assistenten;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;
using WebServerBase.XMLElement;

namespace WebServerBase.WebServerDataXml
{
    /// <summary>
    /// A file list answer: &lt;DL&gt; with one &lt;IT&gt; per file (name without extension).
    /// </summary>
    public class CWebServerDataXml_Dateiliste : CWebServerDataXml
    {
        public XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item> m_XmlDateiliste = new XmlElementValueList_ComplexData<XmlElement_Dateiliste_Item>("DL", "IT");

        public CWebServerDataXml_Dateiliste(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlDateiliste);
        }
    }
}

namespace WebServerBase.DownloadTask
{
    /// <summary>
    /// Asks for a file list with the command and post fields of its step.
    /// </summary>
    public class CDownloadTaskWebServer_Dateiliste : CDownloadTaskWebServer_XmlDoc
    {
        public WebServerBase.Datenaktualisierung.CDatenaktualisierung_Dateiliste m_Dateiliste;
        public CWebServerDataXml_Dateiliste m_Data;

        protected override string GetCommand()
        {
            return m_Dateiliste.GetCommand();
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            return base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung) && m_Dateiliste.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung);
        }

        protected override CWebServerDataXml GetData()
        {
            return m_Data = m_Data ?? new CWebServerDataXml_Dateiliste(this);
        }
    }
}

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// Fetches a list of the server's files (name without extension, time stamp, size, folders);
    /// the content steps built on it download from m_Dateiliste.
    /// </summary>
    public abstract class CDatenaktualisierung_Dateiliste : CDatenaktualisierung<CDownloadTaskWebServer_Dateiliste>
    {
        public List<XmlElement_Dateiliste_Item> m_Dateiliste = new List<XmlElement_Dateiliste_Item>();
        /// <summary>Asks for all files regardless of their age.</summary>
        public bool m_bIgnoreHintNurDateienJuengerInTagen;

        protected CDatenaktualisierung_Dateiliste(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public abstract string GetCommand();

        /// <summary>
        /// The list's fields: juengeralstage (only when an age is given and not ignored) and
        /// recursive.
        /// </summary>
        public virtual bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            int Tage = GetHttpEntityHintNurDateienJuengerAlsTage();
            if (!m_bIgnoreHintNurDateienJuengerInTagen && Tage > 0)
                HttpPostDataEntityArray.AddPostData("juengeralstage", Tage.ToString());
            HttpPostDataEntityArray.AddPostData("recursive", GetHttpEntityRecursive());
            return true;
        }

        /// <summary>Only files changed within this many days; 0 asks for all.</summary>
        protected virtual int GetHttpEntityHintNurDateienJuengerAlsTage()
        {
            return 0;
        }

        /// <summary>Whether sub-folders are listed with their entries.</summary>
        protected virtual bool GetHttpEntityRecursive()
        {
            return false;
        }

        /// <summary>
        /// The app data state this list belongs to; a plain list names none, subclasses whose
        /// app has one return it.
        /// </summary>
        protected virtual CInfoUeberDatenstandBase GetInfoUeberDatenstand()
        {
            return null;
        }

        protected override CDownloadTaskWebServer_Dateiliste CreateDownloadTask()
        {
            CDownloadTaskWebServer_Dateiliste Task = base.CreateDownloadTask();
            Task.m_Dateiliste = this;
            return Task;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Dateiliste DownloadTask)
        {
            m_Dateiliste = DownloadTask.m_Data.m_XmlDateiliste.GetList();
            return CSuccessResult.OK();
        }
    }
}
