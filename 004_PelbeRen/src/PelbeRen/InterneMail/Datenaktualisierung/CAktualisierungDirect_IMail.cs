/*
 * Sends and fetches iMails through the web server. The sending update loads the stored document,
 * posts each outbox mail with its own download task, checks the server's answer, moves the mail
 * out of the outbox and saves after every mail. The fetching update copies the stored read list
 * and newest mail time into its task; once the answer is loaded it reloads the document, merges
 * the answer and saves. AddTo registers both, with fetching set to wait for sending.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.InterneMail.DocView;
using PelbeRen.InterneMail.WebServerDataXml;
using PelbeRen.InterneMail.XMLElement;
using PlattformSpecific.Download;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.InterneMail.Datenaktualisierung
{
    /// <summary>
    /// Fetches the new mails (XamIMail): sends the read list ("EuG", GUIDs joined by ";") and the
    /// time of the newest mail held ("ZA").
    /// </summary>
    public class CDownloadTaskWebServer_IMail : CDownloadTaskWebServer_XmlDoc
    {
        public CWebServerDataXml_InterneMail m_XmlData;
        /// <summary>
        /// Filled from the document's read list before the request is built.
        /// </summary>
        public List<string> m_GelesenGuids = new List<string>();
        /// <summary>
        /// Stays MinValue when no mail time is stored, which leaves the "ZA" field out of the
        /// request.
        /// </summary>
        public XmlElementDataValueZeitstempel m_LetzterZeitstempel = new XmlElementDataValueZeitstempel("ZA");

        protected override string GetCommand()
        {
            return "XamIMail";
        }

        protected override CWebServerDataXml GetData()
        {
            // Created once per task, so the object that describes the expected answer is the same
            // one read afterwards through m_XmlData.
            return m_XmlData = m_XmlData ?? new CWebServerDataXml_InterneMail(this);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // The GUIDs are joined by ";", so ["a", "b"] gives "a;b" and an empty list sends an
            // empty string.
            HttpPostDataEntityArray.AddPostData("EuG", string.Join(";", m_GelesenGuids));
            // Without a stored time, or when everything is reset, the request carries no "ZA"
            // field.
            if (!bResetAll && m_LetzterZeitstempel.Value != System.DateTime.MinValue)
                HttpPostDataEntityArray.AddPostData("ZA", XmlElementDataValueZeitstempel.GetZeitstempelAsString(m_LetzterZeitstempel.Value));
            return true;
        }
    }

    /// <summary>Sends one new mail (XamIMailUpdateAtServer, the mail as XML in "Data").</summary>
    public class CDownloadTaskWebServer_IMailUpdateAtServer : CDownloadTaskWebServer_XmlDoc
    {
        public CWebServerDataXml_IMailUpdateAtServer m_XmlData;
        readonly XmlElementInterneMailItem m_Mail;

        public CDownloadTaskWebServer_IMailUpdateAtServer(XmlElementInterneMailItem _Mail)
        {
            m_Mail = _Mail;
        }

        protected override string GetCommand()
        {
            return "XamIMailUpdateAtServer";
        }

        protected override CWebServerDataXml GetData()
        {
            return m_XmlData = m_XmlData ?? new CWebServerDataXml_IMailUpdateAtServer(this);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            HttpPostDataEntityArray.AddPostData("Data", m_Mail.GetAsXMLString());
            return true;
        }
    }

    /// <summary>
    /// Sends the mails of the outbox one by one; each mail the server takes leaves the outbox
    /// (saved at once, so an interrupted run sends no mail twice).
    /// </summary>
    public class CDatenaktualisierung_IMailUpdateAtServer : CDatenaktualisierungBase
    {
        public CDatenaktualisierung_IMailUpdateAtServer(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "iMails senden";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_IMail;
        }

        protected override bool HabeZugangsrecht()
        {
            return new CInterneMailDoc().HabeZugangsrecht();
        }

        protected override CSuccessResult DoAktualisierung()
        {
            var Doc = new CInterneMailDoc();
            CSuccessResult Res = Doc.Laden();
            if (!CSuccessResult.Success(Res))
                return Res;
            // A copy of the outbox, because MailGesendet removes each sent mail from the live
            // list; indexing the live list would skip every mail after a removal.
            List<XmlElementInterneMailItem> Senden = Doc.m_XmlAusgang.GetList().ToList();
            for (int i = 0; i < Senden.Count; i++)
            {
                // The percentage is integer division after multiplying by 100: with 3 mails the
                // steps are 0, 33 and 66.
                SetProgress(100 * i / Senden.Count, "iMail " + (i + 1) + " von " + Senden.Count);
                using (var DlTask = new CDownloadTaskWebServer_IMailUpdateAtServer(Senden[i]) { bResetAll = m_bResetAll })
                {
                    Task<bool> Download = DlTask.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
                    if (!Download.Result)
                        return CSuccessResult.Fehler(DlTask.m_Fehlermeldung);
                    Res = DlTask.LoadFromTempFileAsync().Result;
                    if (!CSuccessResult.Success(Res))
                        return Res;
                    // A rejection ends the run: mails already sent have left the outbox and been
                    // saved, while this one and later ones stay there for the next run.
                    if (!DlTask.m_XmlData.m_Result.m_XmlSuccess.Value)
                        return CSuccessResult.Fehler(string.IsNullOrEmpty(DlTask.m_XmlData.m_Result.m_XmlFehler.Value) ? "iMail vom Server abgelehnt" : DlTask.m_XmlData.m_Result.m_XmlFehler.Value);
                    Doc.MailGesendet(Senden[i]);
                    // Saving after each mail keeps the stored outbox in step with what the server
                    // has already taken.
                    Res = Doc.OnSaveDocumentNow();
                    if (!CSuccessResult.Success(Res))
                        return Res;
                }
            }
            // An empty outbox still counts as a successful run.
            return CSuccessResult.OK(Senden.Count == 0 ? "keine neuen iMails" : Senden.Count + " iMail(s) gesendet");
        }
    }

    /// <summary>
    /// Fetches new mails and read confirmations, reporting the mails read here.
    /// </summary>
    public class CDatenaktualisierung_IMail : CDatenaktualisierung<CDownloadTaskWebServer_IMail>
    {
        public CDatenaktualisierung_IMail(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "iMails";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_IMail;
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropIMail;
        }

        protected override bool HabeZugangsrecht()
        {
            return new CInterneMailDoc().HabeZugangsrecht();
        }

        protected override CDownloadTaskWebServer_IMail CreateDownloadTask()
        {
            var Doc = new CInterneMailDoc();
            // The stored read list and newest mail time are copied into the task before it runs.
            Doc.Laden();
            var Task = base.CreateDownloadTask();
            Task.m_GelesenGuids.AddRange(Doc.m_XmlGelesenNochNichtGemeldet.GetList());
            Task.m_LetzterZeitstempel.Value = Doc.m_XmlLetzterZeitstempel.Value;
            return Task;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_IMail DownloadTask)
        {
            // The merge works on a freshly loaded copy of the stored file, which is saved at once.
            var Doc = new CInterneMailDoc();
            CSuccessResult Res = Doc.Laden();
            if (!CSuccessResult.Success(Res))
                return Res;
            Doc.UebernehmeServerDaten(DownloadTask.m_XmlData);
            return Doc.OnSaveDocumentNow();
        }
    }

    /// <summary>The iMail update: the outbox is sent first, then the new mails are fetched.</summary>
    public class CAktualisierungDirect_IMail : CAktualisierungDirect
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var Senden = new CDatenaktualisierung_IMailUpdateAtServer(AssistentSchritt);
            var Laden = new CDatenaktualisierung_IMail(AssistentSchritt);
            // Fetching waits until sending has finished; Senden is also placed first in the list.
            Laden.m_ErstFortsetzenWennDieseBeendet.Add(Senden);
            Liste.Add(Senden);
            Liste.Add(Laden);
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }

        protected override string GetTitle()
        {
            return "Aktualisierung iMails";
        }
    }
}
