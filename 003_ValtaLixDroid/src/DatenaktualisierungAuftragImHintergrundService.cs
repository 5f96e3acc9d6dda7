/*
 * Defines the Android job service that runs the order app's background data update. The base
 * service calls these overrides for the notification icon and text, the network settings, the list
 * of update steps and a factory for the per-job task. The attribute requires the job-service bind
 * permission, so only holders of that permission can bind the service.
 */
using System;
using System.Collections.Generic;
using Android.App;

using JobBasedPrgBase.Android;
using FenveLio.Datenaktualisierung;
using FenveLio;
using PlattformSpecific;
using WebServerBase.Datenaktualisierung;
using LibAuftrag.Datenaktualisierung;
using WebServerBase.Assistenten;
using Android.App.Job;
using JobBasedPrgBase.Datenaktualisierung;

namespace ValtaLix.Droid
{
    [Service(
        Exported = true,
        Enabled = true,
        Permission = "android.permission.BIND_JOB_SERVICE")]

    public class DatenaktualisierungAuftragImHintergrundService : DatenaktualisierungJobBasedPrgImHintergrundService
    {
        protected override int GetSmallIcon()
        {
            return Resource.Drawable.icon_notif;
        }

        /// <summary>
        /// The library's AddTo fills the given list in place and also receives the assistant step.
        /// </summary>
        protected override void AppendAlleAktualisierungen(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<WebServerBase.Datenaktualisierung.CDatenaktualisierungBase> Array)
        {
            LibAuftrag.Datenaktualisierung.CAktualisierungDirect_JobBasedPrg_MFAuftrag.AddTo(AssistentSchritt, Array);
        }

        protected override void GetNotificationInfo(out string Title, out string Content)
        {
            // Calls the base first so Content keeps its default value, and only Title is replaced.
            base.GetNotificationInfo(out Title, out Content);

            Title = "MF Auftrag Mobil";
        }

        protected override CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig()
        {
            // Same Current config that MainActivity.UpdateJobs reads for the job period.
            return CDatenaktualisierungMFAuftragNetworkConfig.Current;
        }

        protected override CDatenaktualisierungImHintergrund_JobBasedPrg_Android CreateAktualisierungImHintergrundTask(JobParameters jobParam, FenveLio.Datenaktualisierung.CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin.T_AppendAktualisierungenFct _AppendAktualisierungenFct)
        {
            // Forwards the base's append callback unchanged and tags the task with a fixed short
            // label.
            return new CAssistentSchritt_Datenaktualisierung_ImHintergrund_MFAuftrag
                (
                this, jobParam, _AppendAktualisierungenFct, "MF Auftrag Aktualisierung");
        }
    }
}
