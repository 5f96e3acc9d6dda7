using Android.App;
using Android.App.Job;
using FenveLio.Android;
using PelbeRen.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Droid
{
    /// <summary>
    /// The background update job: each run does the update steps of the full update (each within its background
    /// rule of the update settings) and shows its progress in the notification. The permission lets only the
    /// system job scheduler bind this service, as Android requires for job services.
    /// </summary>
    [Service(Exported = true, Enabled = true, Permission = "android.permission.BIND_JOB_SERVICE")]
    public class DatenaktualisierungMFMobilImHintergrundService : DatenaktualisierungImHintergrundServiceBase
    {
        /// <summary>The same config supplies the interval in MainActivity.UpdateJobs.</summary>
        protected override int GetNetworkConfigAktualisierungZeitspanneInMinuten()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_AktualisierungZeitspanneInMinuten.m_Value;
        }

        protected override bool StarteAktualisierung(JobParameters jobParam)
        {
            return new CAssistentSchritt_Datenaktualisierung_ImHintergrund_MFMobil(this, jobParam,
                (Schritt, Array) => CMFMobilAktualisierungen.AppendAlleMFMobilAktualisierungen(Schritt, Array, Dokument.Base.T_AktualisiereIndexDB.Ja),
                "MF mobil Aktualisierung").StartNow();
        }

        protected override int GetSmallIcon()
        {
            return Resource.Drawable.icon_notif;
        }
    }
}
