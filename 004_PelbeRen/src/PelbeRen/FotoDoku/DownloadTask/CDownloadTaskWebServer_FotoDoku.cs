/*
 * Builds the three requests of the photo documentation upload. Create posts the target and yields
 * the record ID. Add posts an ID together with one chunk of the entry. Done posts only the ID.
 * Each request lazily creates one answer object and reuses it; GetID reads the server's ID from
 * that object, so every request type can report the ID it was answered with.
 */
using System.Xml.Linq;
using ObbeNex.AlmeNo;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.FotoDoku.WebServerDataXml;
using PelbeRen.FotoDoku.XmlElement;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.FotoDoku.DownloadTask
{
    /// <summary>
    /// One request of the photo documentation upload (Create, then Add per chunk, then Done); the
    /// answer carries the server's ID of the record.
    /// </summary>
    public abstract class CDownloadTaskWebServer_FotoDokuBase : CDownloadTaskWebServer_XmlDoc
    {
        protected CWebServerDataXml_FotoDoku m_XmlData;

        protected override CWebServerDataXml GetData()
        {
            // Creates the answer object on the first call and returns the same instance
            // afterwards, so the object the request fills is the one GetID reads.
            return m_XmlData = m_XmlData ?? new CWebServerDataXml_FotoDoku(this);
        }

        /// <summary>The ID the server answered with.</summary>
        public virtual string GetID()
        {
            // Goes through GetData rather than the field, so the answer object exists even if the
            // ID is asked for before the request ran.
            return ((CWebServerDataXml_FotoDoku)GetData()).m_XmlID.Value;
        }

        /// <summary>The element as XML text, e.g. &lt;IT&gt;&lt;SIT&gt;…&lt;/SIT&gt;&lt;/IT&gt;.</summary>
        protected static string GetAsXMLString(XmlElementDataBase Element)
        {
            // WriteTo places the element as a child of the temporary "X" container. Only that
            // child (FirstNode) is returned, without formatting, so the wrapper itself is never
            // posted.
            var Container = new XElement("X");
            Element.WriteTo(1, Container, true);
            return ((XElement)Container.FirstNode).ToString(SaveOptions.DisableFormatting);
        }
    }

    /// <summary>XamFotoDokuCreate: starts a record for the target (Ziel = the target as XML).</summary>
    public class CDownloadTaskWebServer_FotoDoku_Create : CDownloadTaskWebServer_FotoDokuBase
    {
        readonly XmlElement_ZielInfo m_ZielInfo;

        public CDownloadTaskWebServer_FotoDoku_Create(XmlElement_ZielInfo _ZielInfo)
        {
            m_ZielInfo = _ZielInfo;
        }

        protected override string GetCommand()
        {
            return "XamFotoDokuCreate";
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // The target is sent as XML text under the field name "Ziel".
            HttpPostDataEntityArray.AddPostData("Ziel", GetAsXMLString(m_ZielInfo));
            return true;
        }

        /// <summary>The new record's ID; null when the server gave none.</summary>
        public override string GetID()
        {
            string ID = base.GetID();
            // An empty answer is turned into null, so callers need only one check for "no record
            // created".
            return string.IsNullOrEmpty(ID) ? null : ID;
        }
    }

    /// <summary>XamFotoDokuAdd: one chunk of the record ID (Data = &lt;IT&gt;&lt;SIT&gt;…&lt;/SIT&gt;*&lt;/IT&gt;).</summary>
    public class CDownloadTaskWebServer_FotoDoku_Add : CDownloadTaskWebServer_FotoDokuBase
    {
        readonly string m_ID;
        readonly XmlElement_ReSyncVonPC_FotoDokuItem m_Item;

        public CDownloadTaskWebServer_FotoDoku_Add(string _ID, XmlElement_ReSyncVonPC_FotoDokuItem _Item)
        {
            m_ID = _ID;
            m_Item = _Item;
        }

        protected override string GetCommand()
        {
            return "XamFotoDokuAdd";
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // The ID tells the server which record this chunk belongs to, and Data carries the
            // chunk's XML.
            HttpPostDataEntityArray.AddPostData("ID", m_ID);
            HttpPostDataEntityArray.AddPostData("Data", GetAsXMLString(m_Item));
            return true;
        }
    }

    /// <summary>XamFotoDokuDone: the record ID is complete.</summary>
    public class CDownloadTaskWebServer_FotoDoku_Done : CDownloadTaskWebServer_FotoDokuBase
    {
        readonly string m_ID;

        public CDownloadTaskWebServer_FotoDoku_Done(string _ID)
        {
            m_ID = _ID;
        }

        protected override string GetCommand()
        {
            return "XamFotoDokuDone";
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // Only the ID is posted; the chunks were sent before by the Add requests.
            HttpPostDataEntityArray.AddPostData("ID", m_ID);
            return true;
        }
    }
}
