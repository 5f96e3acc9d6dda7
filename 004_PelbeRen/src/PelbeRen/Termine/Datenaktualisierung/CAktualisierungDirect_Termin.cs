using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.DownloadTask;
using PelbeRen.Termine.XMLElement;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Termine.Datenaktualisierung
{
    /// <summary>
    /// Direct update of the planner: first the pending changes are sent, then the appointments
    /// are downloaded.
    /// </summary>
    public class CAktualisierungDirect_Termin : CAktualisierungDirect
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var Upload = new CDatenaktualisierung_TerminUpdateAtServer(AssistentSchritt);
            var Download = new CDatenaktualisierung_Termine(AssistentSchritt);
            // The download waits for the upload, so it already holds the changes just sent.
            Download.m_ErstFortsetzenWennDieseBeendet.Add(Upload);
            Liste.Add(Upload);
            Liste.Add(Download);
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }

        protected override string GetTitle()
        {
            return "Aktualisierung Termine";
        }
    }

    /// <summary>
    /// Sends every pending appointment change without a server error or warning
    /// (XamTerminUpdateAtServer). Accepted changes go into the local appointment file and leave the
    /// pending list; a refused one keeps the server's error, an accepted one with a warning keeps
    /// the warning, until the user deletes or ignores it.
    /// </summary>
    public class CDatenaktualisierung_TerminUpdateAtServer : CDatenaktualisierungBase
    {
        /// <summary>A change was accepted and written into the local appointment file.</summary>
        public bool m_bAenderungUebernommen;

        public CDatenaktualisierung_TerminUpdateAtServer(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_Termine;
        }

        public override string GetBezeichnung()
        {
            return "Terminänderungen senden";
        }

        protected override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_Termine.m_MainZugang;
        }

        protected override CSuccessResult DoAktualisierung()
        {
            CTerminUpdateAtServerDoc Doc = new CTerminUpdateAtServerDoc();
            CSuccessResult Res = Doc.Laden();
            if (!CSuccessResult.Success(Res))
                return Res;
            List<XmlElementTerminUpdateAtServerItem> Senden = Doc.m_XmlData.GetList()
                .Where(i => string.IsNullOrEmpty(i.m_XmlFehlermeldungSyncServer.Value) && string.IsNullOrEmpty(i.m_XmlWarnungSyncServer.Value)).ToList();
            int Nr = 0, Fehler = 0;
            foreach (XmlElementTerminUpdateAtServerItem Item in Senden)
            {
                SetProgress(100 * Nr++ / Senden.Count, "Änderung " + Nr + " von " + Senden.Count);
                using (var DlTask = new CDownloadTaskWebServer_TerminUpdateAtServer(Item) { bResetAll = m_bResetAll })
                {
                    Task<bool> Download = DlTask.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
                    if (!Download.Result)
                        return CSuccessResult.Fehler(DlTask.m_Fehlermeldung);
                    Res = DlTask.LoadFromTempFileAsync().Result;
                    if (!CSuccessResult.Success(Res))
                        return Res;
                    var Ergebnis = DlTask.m_XmlData.m_Result;
                    if (!Ergebnis.m_XmlSuccess.Value)
                    {
                        Item.m_XmlFehlermeldungSyncServer.Value = string.IsNullOrEmpty(Ergebnis.m_XmlFehler.Value) ? "vom Server abgelehnt" : Ergebnis.m_XmlFehler.Value;
                        Fehler++;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Ergebnis.m_XmlWarnung.Value))
                            Item.m_XmlWarnungSyncServer.Value = Ergebnis.m_XmlWarnung.Value;
                        else
                            Doc.m_XmlData.GetList().Remove(Item);
                        Res = CTerminDoc.UebernehmeAenderung(Item);
                        if (!CSuccessResult.Success(Res))
                            return Res;
                        m_bAenderungUebernommen = true;
                    }
                    // Saved after each change, so an interrupted run does not send it twice.
                    Res = Doc.OnSaveDocumentNow();
                    if (!CSuccessResult.Success(Res))
                        return Res;
                }
            }
            if (Fehler > 0)
                return CSuccessResult.Fehler("{0} Terminänderung(en) vom Server abgelehnt", Fehler);
            return CSuccessResult.OK(Senden.Count == 0 ? "keine Änderungen" : Senden.Count + " Änderung(en) gesendet");
        }
    }

    /// <summary>
    /// Downloads the appointments (XamTermine) into the planner's file when the server's are newer.
    /// </summary>
    public class CDatenaktualisierung_Termine : CDatenaktualisierung<CDownloadTaskWebServer_Termine>
    {
        public CDatenaktualisierung_Termine(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_Termine;
        }

        public override string GetBezeichnung()
        {
            return "Termine";
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropTermin;
        }

        protected override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_Termine.m_MainZugang;
        }

        /// <summary>
        /// An accepted change has rewritten the local file since the last download, so its write
        /// time no longer tells the server what the phone has: the download then goes without it.
        /// </summary>
        protected override CDownloadTaskWebServer_Termine CreateDownloadTask()
        {
            CDownloadTaskWebServer_Termine DownloadTask = base.CreateDownloadTask();
            DownloadTask.m_bOhneZeitstempel = m_ErstFortsetzenWennDieseBeendet.OfType<CDatenaktualisierung_TerminUpdateAtServer>().Any(u => u.m_bAenderungUebernommen);
            return DownloadTask;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Termine DownloadTask)
        {
            var Data = DownloadTask.m_XmlData;
            if (Data == null || !Data.m_XmlFileInfo.m_XmlSrcIsOlder.Value)
                return CSuccessResult.OK("keine Änderungen");
            CTerminDoc Doc = new CTerminDoc(null);
            Doc.m_XmlData.GetList().AddRange(Data.m_XmlTermine.GetList());
            return Doc.OnSaveDocumentNow();
        }
    }

    /// <summary>
    /// Downloads the holidays (XamFeiertage) into Termine/Feiertage.XINI when the server's are newer.
    /// </summary>
    public class CDatenaktualisierung_Feiertag : CDatenaktualisierung<CDownloadTaskWebServer_Feiertag>
    {
        public CDatenaktualisierung_Feiertag(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_Feiertage;
        }

        public override string GetBezeichnung()
        {
            return "Feiertage";
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropFeiertage;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Feiertag DownloadTask)
        {
            var Data = DownloadTask.m_XmlData;
            if (Data == null || !Data.m_XmlFileInfo.m_XmlSrcIsOlder.Value)
                return CSuccessResult.OK("keine Änderungen");
            CFeiertagDoc Doc = new CFeiertagDoc();
            Doc.m_XmlData.GetList().AddRange(Data.m_XmlFeiertage.GetList());
            return Doc.OnSaveDocumentNow();
        }
    }
}
