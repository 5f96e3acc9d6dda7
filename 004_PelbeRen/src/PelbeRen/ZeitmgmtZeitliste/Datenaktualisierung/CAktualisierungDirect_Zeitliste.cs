/*
 * Downloads the time list and stores it locally. The download task posts "XamZeitliste" with the
 * UTC time of the CZeitlisteDoc file and parses the answer into m_XmlListe through m_Data, which
 * is created on first use. CDatenaktualisierung_Zeitliste runs the task and, when the server
 * reports a change, copies the received items into a new CZeitlisteDoc and saves it.
 * CAktualisierungDirect_Zeitliste puts this single step into a refresh run.
 */
using System.Collections.Generic;
using FenveLio.DownloadTask;
using ObbeNex.Base;
using ObbeNex.Download;
using PelbeRen.ZeitmgmtBase.WebServerDataXml;
using PelbeRen.ZeitmgmtZeitliste.DocView;
using PelbeRen.ZeitmgmtZeitliste.XMLElement;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.ZeitmgmtZeitliste.Datenaktualisierung
{
    /// <summary>
    /// Fetches the time list ("XamZeitliste") with the time of the local file as "Zeitstempel".
    /// </summary>
    public class CDownloadTaskWebServer_Zeitliste : CDownloadTaskWebServer_MitDocZeitstempel
    {
        /// <summary>
        /// Receives the parsed entries; GetData passes it to m_Data.
        /// </summary>
        public XmlElementZeitlisteItemArray m_XmlListe = new XmlElementZeitlisteItemArray();
        public CWebServerDataXml_ZeitmgmtBase<XmlElementZeitlisteItem> m_Data;

        protected override string GetCommand() { return "XamZeitliste"; }

        protected override CWebServerDataXml GetData()
        {
            // Reused after the first call, so the modified flag and the list come from the same
            // parse.
            return m_Data = m_Data ?? new CWebServerDataXml_ZeitmgmtBase<XmlElementZeitlisteItem>(this, m_XmlListe);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            // If the base fails, its Fehlermeldung is kept and no time stamp is added.
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // The new CZeitlisteDoc only locates the local file whose time is sent.
            AddUTCZeitstempel(new CZeitlisteDoc(), HttpPostDataEntityArray, bResetAll);
            return true;
        }
    }

    /// <summary>A changed list replaces the stored one.</summary>
    public class CDatenaktualisierung_Zeitliste : CDatenaktualisierung<CDownloadTaskWebServer_Zeitliste>
    {
        public CDatenaktualisierung_Zeitliste(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetBezeichnung() { return "Zeitliste"; }

        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Zeitliste; }

        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropZeitliste; }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Zeitliste DownloadTask)
        {
            // An unchanged list writes nothing and reports "aktuell".
            if (!DownloadTask.m_Data.m_XmlZeitliste_Modified.Value)
                return CSuccessResult.OK("aktuell");
            var Doc = new CZeitlisteDoc();
            // The received items are added to a new document object as they are, with no flag set
            // on them.
            Doc.m_Data.GetList().AddRange(DownloadTask.m_XmlListe.GetList());
            // The save result is the result of this update.
            return Doc.OnSaveDocumentNow(Doc.m_Filename);
        }
    }

    public class CAktualisierungDirect_Zeitliste : CAktualisierungDirect
    {
        /// <summary>
        /// Static so that other refresh steps can add the same update to their own list.
        /// </summary>
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            Liste.Add(new CDatenaktualisierung_Zeitliste(AssistentSchritt));
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            // The refresh run started from this class contains only the time-list update.
            AddTo(AssistentSchritt, Liste);
        }
    }
}
