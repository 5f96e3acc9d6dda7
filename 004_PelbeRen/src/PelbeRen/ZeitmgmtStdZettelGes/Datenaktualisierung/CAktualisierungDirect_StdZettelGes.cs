/*
 * Downloads the time sheets of all workers and stores them locally. The download task posts
 * "XamStdZettelGes" with the UTC time of the CStdZettelGesDoc file and parses the answer into
 * m_XmlListe through the lazily created m_Data. CDatenaktualisierung_StdZettelGes runs this task.
 * When the server reports a change, it marks every item as coming from the server, puts them into
 * a new document and saves that file. CAktualisierungDirect_StdZettelGes adds this single update
 * step to a refresh run.
 */
using System.Collections.Generic;
using FenveLio.DownloadTask;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.WebServerDataXml;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using PelbeRen.ZeitmgmtStdZettelGes.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.ZeitmgmtStdZettelGes.Datenaktualisierung
{
    /// <summary>
    /// Fetches the sheets of all workers ("XamStdZettelGes") with the time of the local file as
    /// "Zeitstempel"; "ZeitlisteModified" tells whether the list changed.
    /// </summary>
    public class CDownloadTaskWebServer_StdZettelGes : CDownloadTaskWebServer_MitDocZeitstempel
    {
        /// <summary>
        /// Uses the item array, whose ReadItem creates every parsed entry through CreateNew.
        /// </summary>
        public XmlElementStdZettelItemArray m_XmlListe = new XmlElementStdZettelItemArray();
        public CWebServerDataXml_ZeitmgmtBase<XmlElementStdZettelItem> m_Data;

        protected override string GetCommand() { return "XamStdZettelGes"; }

        protected override CWebServerDataXml GetData()
        {
            // Created once and reused, so OnDataLoaded reads the flag from the same object that
            // parsed the answer.
            return m_Data = m_Data ?? new CWebServerDataXml_ZeitmgmtBase<XmlElementStdZettelItem>(this, m_XmlListe);
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            // The new CStdZettelGesDoc only provides the file whose time is sent, so the server
            // can tell whether anything changed.
            AddUTCZeitstempel(new CStdZettelGesDoc(), HttpPostDataEntityArray, bResetAll);
            return true;
        }
    }

    /// <summary>A changed list replaces the stored one.</summary>
    public class CDatenaktualisierung_StdZettelGes : CDatenaktualisierung<CDownloadTaskWebServer_StdZettelGes>
    {
        public CDatenaktualisierung_StdZettelGes(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetBezeichnung() { return "Stundenzettel gesamt"; }

        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_StdZettelGes; }

        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropStdZettelGes; }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_StdZettelGes DownloadTask)
        {
            // If nothing changed, no file is written and the status text is "aktuell".
            if (!DownloadTask.m_Data.m_XmlZeitliste_Modified.Value)
                return CSuccessResult.OK("aktuell");
            // The items go into a new document object, not into the previously loaded one.
            var Doc = new CStdZettelGesDoc();
            foreach (XmlElementStdZettelItem Item in DownloadTask.m_XmlListe.GetList())
            {
                // Set on every received item before it is stored, so saved entries carry the
                // server flag "S".
                Item.m_XmlIstItemVomServer.Value = true;
                Doc.m_Data.GetList().Add(Item);
            }
            // The save result is the result of the whole update.
            return Doc.OnSaveDocumentNow(Doc.m_Filename);
        }
    }

    public class CAktualisierungDirect_StdZettelGes : CAktualisierungDirect
    {
        /// <summary>
        /// Static so that other refresh steps can add the same update to their own list.
        /// </summary>
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            Liste.Add(new CDatenaktualisierung_StdZettelGes(AssistentSchritt));
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            // The refresh run started from this class contains only this one update.
            AddTo(AssistentSchritt, Liste);
        }
    }
}
