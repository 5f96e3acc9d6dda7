using System.Collections.Generic;
using Android.App.Job;
using FenveLio.Android;
using FenveLio.Datenaktualisierung;
using JobBasedPrgBase.Datenaktualisierung;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace JobBasedPrgBase.Android
{
    /// <summary>
    /// The background update job of a job-based app: each run builds the app's background update
    /// (CreateAktualisierungImHintergrundTask) with the updates AppendAlleAktualisierungen lists and
    /// starts it; the period comes from the app's network config.
    /// </summary>
    public abstract class DatenaktualisierungJobBasedPrgImHintergrundService : DatenaktualisierungImHintergrundServiceBase
    {
        protected abstract void AppendAlleAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Array);
        protected abstract CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig();
        protected abstract CDatenaktualisierungImHintergrund_JobBasedPrg_Android CreateAktualisierungImHintergrundTask(JobParameters jobParam,
            CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin.T_AppendAktualisierungenFct _AppendAktualisierungenFct);

        protected override bool StarteAktualisierung(JobParameters jobParam)
        {
            return CreateAktualisierungImHintergrundTask(jobParam, AppendAlleAktualisierungen).StartNow();
        }

        protected override int GetNetworkConfigAktualisierungZeitspanneInMinuten()
        {
            return GetNetworkConfig().m_AktualisierungZeitspanneInMinuten.m_Value;
        }
    }
}
