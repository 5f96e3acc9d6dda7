using ObbeNex.Base;
using FenveLio.DownloadTask;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugriffsrechte;

namespace FenveLio.Datenaktualisierung
{
    //=========================================================
    /// <summary>
    /// Last step of a sync with the MobilKonverter: tells the converter that the device has taken
    /// over the data (XamMobilKonverterZugangDone). Where the converter sync has no access-right
    /// step (the job-based apps), its success also counts as the rights being initialised.
    /// </summary>
    public class CDatenaktualisierung_MobilKonverterZugangDone : CDatenaktualisierung<CDownloadTaskWebServer_MobilKonverterZugangDone>
    //---------------------------------------------------------
    {
        private CZugangsrechtCommonBase m_Zugangsrecht;

        //-------------------------------------------------
        public CDatenaktualisierung_MobilKonverterZugangDone(CAssistentSchritt_DatenaktualisierungBase _Parent, CZugangsrechtCommonBase _Zugangsrecht)
            : base(_Parent)
        //-------------------------------------------------
        {
            m_Zugangsrecht = _Zugangsrecht;
        }

        //-------------------------------------------------
        public override string GetBezeichnung()
        //-------------------------------------------------
        {
            return "Abschluss MobilKonverter";
        }

        //-------------------------------------------------
        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_MobilKonverterZugangDone DownloadTask)
        //-------------------------------------------------
        {
            if (m_Zugangsrecht != null && !m_Zugangsrecht.m_HabeDatenVonWebServer)
            {
                m_Zugangsrecht.m_HabeDatenVonWebServer = true;
                m_Zugangsrecht.SaveNow();
            }
            return CSuccessResult.OK();
        }
    }
}
