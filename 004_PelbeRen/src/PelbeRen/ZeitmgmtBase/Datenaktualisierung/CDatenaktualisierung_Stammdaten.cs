/*
 * Applies one downloaded master-data document. When the server reports a newer copy, the received
 * data are moved into the task's document, that document is saved to its file, and then the
 * dependent look-ups are refreshed. A generic base holds this sequence. Each subclass binds a
 * download task type, a document type, a display name and, except for machines, the data-status
 * record. Machines skip the look-up reload, and the time master data also rebuild the static cache
 * of the input pages.
 */
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtBase.DownloadTask;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.ZeitmgmtBase.Datenaktualisierung
{
    /// <summary>
    /// Update step of one master-data document: when the server's copy is newer, the received data
    /// replace the local file and the look-ups (CSeriennummernHelper) are reloaded.
    /// </summary>
    public abstract class CDatenaktualisierung_StammdatenBase<TTask, TDoc> : CDatenaktualisierung<TTask>
        where TTask : CDownloadTaskWebServer_Stammdaten<TDoc>
        where TDoc : CSimpleOnlyDataDocument, new()
    {
        protected CDatenaktualisierung_StammdatenBase(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        protected override CSuccessResult OnDataLoaded(TTask DownloadTask)
        {
            // If the server copy is not newer, nothing is saved and the step still succeeds, so
            // the local file stays as it is.
            if (!DownloadTask.SrcIsOlder())
                return CSuccessResult.OK("aktuell");
            // Must come before the save, because for the time master data the received parts sit
            // in a separate XML object and only this call copies them into m_Doc.
            DownloadTask.UebernehmeDaten();
            CSuccessResult Res = DownloadTask.m_Doc.OnSaveDocumentNow(DownloadTask.m_Doc.m_Filename);
            // A failed save returns its own result at once, and AfterSave does not run.
            if (!CSuccessResult.Success(Res))
                return Res;
            AfterSave();
            return CSuccessResult.OK("aktualisiert");
        }

        protected virtual void AfterSave()
        {
            // Wait blocks the calling thread until the look-ups have been rebuilt, so the step
            // ends only after they reflect the saved file.
            CSeriennummernHelper.Current.Update().Wait();
        }
    }

    public class CDatenaktualisierung_Nutzer : CDatenaktualisierung_StammdatenBase<CDownloadTaskWebServer_Nutzer, CNutzerDoc>
    {
        public CDatenaktualisierung_Nutzer(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }
        public override string GetBezeichnung() { return "Mitarbeiter"; }
        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropNutzer; }
    }

    public class CDatenaktualisierung_Baustellen : CDatenaktualisierung_StammdatenBase<CDownloadTaskWebServer_Baustellen, CBaustellenDoc>
    {
        public CDatenaktualisierung_Baustellen(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }
        public override string GetBezeichnung() { return "Baustellen"; }
        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropBaustellen; }
    }

    public class CDatenaktualisierung_Maschinen : CDatenaktualisierung_StammdatenBase<CDownloadTaskWebServer_Maschinen, CMaschinenDoc>
    {
        public CDatenaktualisierung_Maschinen(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }
        public override string GetBezeichnung() { return "Maschinen"; }
        /// <summary>
        /// Empty override: saving the machines does not trigger a look-up reload.
        /// </summary>
        protected override void AfterSave() { }
    }

    /// <summary>Time master data; the cache of the input pages is refreshed as well.</summary>
    public class CDatenaktualisierung_StammdatenZeit : CDatenaktualisierung_StammdatenBase<CDownloadTaskWebServer_StammdatenZeit, CStammdatenZeitDoc>
    {
        public CDatenaktualisierung_StammdatenZeit(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }
        public override string GetBezeichnung() { return "Stammdaten Zeit"; }
        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropStammdatenZeit; }

        protected override void AfterSave()
        {
            // Look-ups first, then the cache is read anew from the file just saved.
            base.AfterSave();
            CStammdatenZeitDoc.UpdateCache();
        }
    }
}
