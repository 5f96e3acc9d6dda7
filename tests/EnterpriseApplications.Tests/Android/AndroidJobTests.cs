/*
 * Checks two things: how the background update job gets scheduled through an activity, and how a
 * file content provider opens files. CTestActivity sends UpdateJobs to
 * CJob_DatenaktualisierungHintergrund_FenveLio.UpdateJob with its m_Minuten value, naming
 * CTestService as the service. PlanenMit therefore sets m_Minuten, asks CSpecialFeaturesBase to
 * update the background jobs, and reads back the scheduler's pending job with the update job id.
 * The scheduling test registers the special features before it brings the activity to the
 * foreground. Both the connection type and the special features are static state shared across the
 * collection, so the test puts them back in its finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.App.Job;
using EnterpriseApplications.Tests.ObbeNex;
using FenveLio.Android;
using FenveLio.SpecialFeatures;
using global::ObbeNex.Base;
using PlattformSpecific.Android;
using WebServerBase.Zugangsdaten;
using Xamarin.Essentials;
using Xunit;

namespace EnterpriseApplications.Tests.AndroidHeads
{
    /// <summary>The background update job of the Android heads (006, 008).</summary>
    [Collection("ObbeNexAppData")]
    public class AndroidJobTests
    {
        /// <summary>
        /// xUnit passes in the shared collection fixture, and it is not kept. The tests reach the
        /// data folder through the static ObbeNexAppData.Dir.
        /// </summary>
        public AndroidJobTests(ObbeNexAppData AppData) { }

        /// <summary>
        /// This service's full name is what the scheduling test expects as the job's service class.
        /// When a run starts, the job parameters go to a CTestLauf.
        /// </summary>
        public class CTestService : DatenaktualisierungImHintergrundServiceBase
        {
            protected override int GetNetworkConfigAktualisierungZeitspanneInMinuten() => 30;
            protected override int GetSmallIcon() => 1;
            protected override bool StarteAktualisierung(JobParameters jobParam) => new CTestLauf(this, jobParam).StartNow();
        }

        /// <summary>
        /// A minimal run type: its base gets null and "Test", and it reports an empty
        /// CInfoUeberDatenstandBase as its data state.
        /// </summary>
        class CTestLauf : CDatenaktualisierungImHintergrund_SysaLin_Android
        {
            public CTestLauf(DatenaktualisierungImHintergrundServiceBase Service, JobParameters Param) : base(Service, Param, null, "Test") { }
            protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand() => new CInfoUeberDatenstandBase();
        }

        class CTestActivity : AndroidMainActivity
        {
            /// <summary>
            /// The interval in minutes that the next UpdateJobs call passes to UpdateJob. The test
            /// expects 30 to schedule a periodic job and 0 to leave none pending.
            /// </summary>
            public int m_Minuten;
            public override void UpdateJobs(JobScheduler jobScheduler) =>
                CJob_DatenaktualisierungHintergrund_FenveLio.UpdateJob(jobScheduler, this, m_Minuten, typeof(CTestService));
            /// <summary>
            /// Makes the protected OnResume callable, so the test can bring the activity to the
            /// foreground before any job is planned.
            /// </summary>
            public void InDenVordergrund() => OnResume();
        }

        class CTestProvider : CFileContentProviderBase
        {
            /// <summary>
            /// The only authority this provider answers for. A URI with any other authority fails,
            /// as the last test checks.
            /// </summary>
            public override string GetAuthority() => "de.test.app";
        }

        /// <summary>
        /// Returns the pending update job, or null if none has that id. SingleOrDefault throws if
        /// more than one job shares the id.
        /// </summary>
        static JobInfo PlanenMit(CTestActivity Activity, int Minuten)
        {
            Activity.m_Minuten = Minuten;
            CSpecialFeaturesBase.UpdateBackgroundJobs();
            return PlattformSpecific.Android.Jobs.CJobSchedulerHelper.GetJobScheduler(Activity).AllPendingJobs.SingleOrDefault(j => j.Id == CJobMain.AktualisierungImHintergrundService_JOB_ID);
        }

        [Fact]
        public void Planung_IntervallUndAbbruchFuerMobilKonverter()
        {
            // Registered before the activity resumes and before PlanenMit runs, because
            // UpdateBackgroundJobs goes through the special features registered here.
            CSpecialFeaturesBase.InitBase(new CSpecialFeatures_FenveLio_Android());
            var Activity = new CTestActivity();
            Activity.InDenVordergrund();
            // The connection type lives on the shared CZugangsdaten.Current, so it is saved here
            // and restored in finally.
            T_VerbindungsTyp Vorher = CZugangsdaten.Current.m_VerbindungsTyp;
            try
            {
                CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
                JobInfo Job = PlanenMit(Activity, 30);
                // Worked number: 30 minutes × 60 × 1000 = 1,800,000 ms.
                Assert.Equal(30 * 60 * 1000, Job.IntervalMillis);
                Assert.True(Job.IsPeriodic && Job.IsPersisted);
                Assert.Equal(typeof(CTestService).FullName, Job.Service.ClassName);
                Assert.Null(PlanenMit(Activity, 0));

                // Plans again with 30 minutes so a job exists once more. The null that follows
                // then comes only from switching the connection type to MobilKonverter.
                PlanenMit(Activity, 30);
                CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.MobilKonverter;
                Assert.Null(PlanenMit(Activity, 30));
            }
            finally
            {
                CZugangsdaten.Current.m_VerbindungsTyp = Vorher;
                CSpecialFeaturesBase.InitBase((ISpecialFeaturesBase)null);
            }
        }

        [Fact]
        public void ContentProvider_OeffnetDateiDesDatenordners()
        {
            // The provider looks up paths under this app data folder. The file written below is
            // found there.
            FileSystem.SetAppDataDirectory(ObbeNexAppData.Dir);
            Directory.CreateDirectory(Path.Combine(ObbeNexAppData.Dir, "PDF"));
            File.WriteAllText(Path.Combine(ObbeNexAppData.Dir, "PDF", "Auftrag 1.pdf"), "%PDF-1.4");
            var Provider = new CTestProvider();

            // The %20 in the URI stands for the space in "Auftrag 1.pdf". The expected size of 8
            // is the length of the text "%PDF-1.4" that was written.
            var Datei = Provider.OpenFile(Android.Net.Uri.Parse("content://de.test.app/PDF/Auftrag%201.pdf"), "r");
            Assert.Equal(8, Datei.StatSize);
            Datei.Close();
            // Both a foreign authority and a missing file under the right authority end in
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Provider.OpenFile(Android.Net.Uri.Parse("content://de.other.app/PDF/Auftrag%201.pdf"), "r"));
            Assert.Throws<FileNotFoundException>(() => Provider.OpenFile(Android.Net.Uri.Parse("content://de.test.app/PDF/fehlt.pdf"), "r"));
        }
    }
}
