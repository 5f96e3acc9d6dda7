/*
 * Job file list request whose direction is set by m_bSrcDateilistePC: true asks for new jobs from
 * the PC, false asks for jobs edited on the mobile side. The flag selects the display text, the
 * network setting from GetNetworkConfig, the status info entry and the "srclistpc" post value,
 * which is "y" or "n". Public _P wrappers expose the protected checks and the network to the
 * content updates that depend on this list. The request needs no access right to start, always
 * reports having one, is not recursive, and sends a hint asking only for files younger than
 * m_HttpEntityHintNurDateienJuengerAlsTage days.
 */
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.XMLElement;
using ObbeNex.Base;
using ObbeNex.Download;

namespace JobBasedPrgBase.Datenaktualisierung
{
    public abstract class CDatenaktualisierung_Dateiliste_Jobs
        : CDatenaktualisierung_Dateiliste
    {
        public bool m_bSrcDateilistePC = true;
        /// <summary>
        /// Returned by GetHttpEntityHintNurDateienJuengerAlsTage. The field is public, so a caller
        /// can change the range before the request runs.
        /// </summary>
        public int m_HttpEntityHintNurDateienJuengerAlsTage = 60; // Default-Zeitraum: 60 Tage

        public CDatenaktualisierung_Dateiliste_Jobs(CAssistentSchritt_DatenaktualisierungBase _Parent)
            : base(_Parent)
        {
        }

        abstract protected CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig();

        public override string GetBezeichnung()
        {
            string s;

            s = "Liste:" + GetBezeichnung_H();

            return s;
        }

        /// <summary>
        /// Text without the "Liste:" prefix; the content update reuses it with its own "Datei:"
        /// prefix.
        /// </summary>
        public string GetBezeichnung_H()
        {
            string s;

            if (m_bSrcDateilistePC == false)
                s = "von mir bearbeitete Aufträge";
            else
                s = "neue Aufträge vom PC";

            return s;
        }

        public CDatenaktualisierungNetworkProperty GetNetwork_P()
        {
            return GetNetwork();
        }

        /// <summary>
        /// If GetNetworkConfig returns null, the null-conditional access makes this return null
        /// instead of throwing.
        /// </summary>
        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            if (m_bSrcDateilistePC == false)
                return GetNetworkConfig()?.m_AbgleichMobilJobsZumPC;
            else
                return GetNetworkConfig()?.m_AbgleichNeueJobsVomPC;
        }

        /// <summary>
        /// Casts to the platform-specific array in order to add the field. The content update calls
        /// this too, so both requests send the same value.
        /// </summary>
        public void AddHttpPostData (CHttpPostDataEntityArray HttpPostDataEntityArray)
        {
            ((PlattformSpecific.Download.CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("srclistpc", m_bSrcDateilistePC ? "y" : "n");
        }

        public override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;

            AddHttpPostData(HttpPostDataEntityArray);

            return true;
        }
   
        protected override bool NeedForStart_Zugangsrecht()
        {
            return NeedForStart_Zugangsrecht_P();
        }

        public bool NeedForStart_Zugangsrecht_P()
        {
            return false;
        }

        public bool HabeZugangsrecht_P()
        {
            return HabeZugangsrecht();
        }

        protected override bool HabeZugangsrecht()
        {
            return true;
        }

        protected override int GetHttpEntityHintNurDateienJuengerAlsTage()
    {
            return m_HttpEntityHintNurDateienJuengerAlsTage; 
    }

        protected override bool GetHttpEntityRecursive()
        {
                return false; 
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            if (m_bSrcDateilistePC == false)
                return GetInfoUeberJobBasedPrgDatenstand()?.m_PropMobileJobsZumPC;
            else
                return GetInfoUeberJobBasedPrgDatenstand()?.m_PropNeueJobsVomPC;
        }

        /// <summary>
        /// Null when there is no status info or when it is a different type; GetDatenstandInfo then
        /// returns null as well.
        /// </summary>
        protected CInfoUeberJobBasedPrgDatenstand GetInfoUeberJobBasedPrgDatenstand()
        {
            return GetInfoUeberDatenstand() as CInfoUeberJobBasedPrgDatenstand;
        }
    }
}
