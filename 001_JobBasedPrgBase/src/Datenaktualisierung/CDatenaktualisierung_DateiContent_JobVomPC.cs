/*
 * Downloads the job file contents that belong to a job file list. The list's m_bSrcDateilistePC
 * flag decides whether these are new jobs from the PC or jobs edited on the mobile side. Most
 * decisions are forwarded to the linked CDatenaktualisierung_Dateiliste_Jobs: the network, both
 * access-right checks and the extra "srclistpc" post field, so the list request and the content
 * request send matching values. The temporary document supplies the file extension, and it is
 * marked as a mobile path when the list does not come from the PC. A content download waits until
 * the list has stopped running or waiting, and it fails itself if the list failed. Both successful
 * and failed outcomes are written to the new-jobs-from-PC status entry.
 */
using FenveLio.Datenaktualisierung;
using FenveLio.SpecialFeatures;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.XMLElement;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;

namespace JobBasedPrgBase.Datenaktualisierung
{
    public abstract class CDatenaktualisierung_DateiContent_JobVomPC
        : CDatenaktualisierung_DateiContent_DirektFile
    {
        private CJobBasedDocBase m_TempDoc;
        private CDatenaktualisierung_Dateiliste_Jobs m_Dateiliste_Jobs;

        abstract protected CInfoUeberJobBasedPrgDatenstand GetInfoUeberDatenstand();

        public CDatenaktualisierung_DateiContent_JobVomPC(CJobBasedDocBase _TempDoc, CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste_Jobs _Dateiliste)
            : base(_Parent, _Dateiliste)
        {
            m_Dateiliste_Jobs = _Dateiliste;
            m_TempDoc = _TempDoc;
            // Copied once, here. GetSubDirName, by contrast, reads the list flag on every call.
            m_TempDoc.m_bIsMobilePath = !m_Dateiliste_Jobs.m_bSrcDateilistePC;
        }

        public override string GetBezeichnung()
        {
            string s;
            s = "Datei:" + m_Dateiliste_Jobs.GetBezeichnung_H();

            return s;
        }

        /// <summary>
        /// The "srclistpc" field is added only when the base post data was built successfully.
        /// </summary>
        public override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;

            m_Dateiliste_Jobs.AddHttpPostData(HttpPostDataEntityArray);

            return true;
        }

        protected override bool NeedForStart_Zugangsrecht()
        {
            return m_Dateiliste_Jobs.NeedForStart_Zugangsrecht_P();
        }

        protected override bool HabeZugangsrecht()
        {
            return m_Dateiliste_Jobs.HabeZugangsrecht_P();
        }

        protected override string GetSubDirName()
        {
            if (m_Dateiliste_Jobs.m_bSrcDateilistePC == false)
                return "ProjekteMobil";
            else
                return "ProjektePC";
        }

        protected override string GetExtension()
        {
            return m_TempDoc.GetProjektFilesExtension();
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return m_Dateiliste_Jobs.GetNetwork_P();
        }

        /// <summary>
        /// Uses the new-jobs-from-PC entry whatever the list direction is. Returns null when there
        /// is no status info, and SetNow receives that null.
        /// </summary>
        protected override CDatenstandInfo GetDatenstandInfo()
        {
            CInfoUeberJobBasedPrgDatenstand Info = GetInfoUeberDatenstand();
            if (Info == null)
                return null;
            return Info.m_PropNeueJobsVomPC;
        }

        /// <summary>
        /// Stores the base download result as the current data state.
        /// </summary>
        protected override CSuccessResult DoAktualisierung()
        {
            CSuccessResult Res = base.DoAktualisierung();
            CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), Res, this);

            return Res;
        }

        /// <summary>
        /// Only endings without success are recorded here, as an error built from the status.
        /// Successful results are stored by DoAktualisierung.
        /// </summary>
        protected override void OnStatusChanged()
        {
            if (IstStatusFuerBeendetOhneErfolg())
            {
                CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), CSuccessResult.Fehler(GetStatus()), this);
            }
            base.OnStatusChanged();
        }

        /// <summary>
        /// The order matters. First the base check, then waiting for the list, then the failed-list
        /// case. A failed list sets this update to Running_Failed with a message, so the update
        /// ends instead of staying in the waiting state.
        /// </summary>
        protected override bool CanStartTaskNow()
        {
            if (!base.CanStartTaskNow())
                return false;

            if (m_Dateiliste.IstRunningOderWartestellung())
                return false;

            if (m_Dateiliste.IstFehlgeschlagen())
            {
                OnNewStatus(T_DatenaktualisierungStatus.Running_Failed, "Dateiliste nicht geladen");
                return false;
            }

            return true;
        }
    }
}
