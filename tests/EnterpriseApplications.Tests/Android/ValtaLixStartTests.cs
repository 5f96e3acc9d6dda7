/*
 * Starts the ValtaLix MainActivity and checks several things: the main page and the scheduled
 * update job, one background job run against StandInServer, sharing a file through the app's
 * provider, and the notification bell on the main page. CStart runs OnCreate, OnStart and OnResume
 * in that order without setting an intent. LaufeHintergrundjob schedules the job the way the app
 * does and runs it to its end within 60 seconds. Every test leaves the shared state clean in
 * finally: it cancels the update job, resets the special features, and restores or clears whatever
 * it changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.App.Job;
using Android.Content;
using AndroidX.Core.App;
using EnterpriseApplications.Tests.ObbeNex;
using FenveLio.Android;
using FenveLio.SpecialFeatures;
using LibAuftrag.Datenaktualisierung;
using LibAuftrag.Pages;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ValtaLix.Droid;
using WebServerBase.Zugangsdaten;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.AndroidHeads
{
    /// <summary>The ValtaLix app's Android head (003 on 011): its start and its background job.</summary>
    [Collection("ObbeNexAppData")]
    public class ValtaLixStartTests
    {
        /// <summary>
        /// The collection fixture is received but not kept.
        /// </summary>
        public ValtaLixStartTests(ObbeNexAppData AppData) { }

        class CStart : MainActivity
        {
            /// <summary>
            /// Calls the lifecycle methods in the order Android uses when an activity starts.
            /// </summary>
            public void Starte() { OnCreate(null); OnStart(); OnResume(); }
        }

        class CDienst : DatenaktualisierungAuftragImHintergrundService
        {
            /// <summary>
            /// Clears the stored last start time so a time from an earlier run does not affect the
            /// next job run.
            /// </summary>
            public static void VergissLetztenStart() => new CDienst().SetLastStartZeit(null);
        }

        /// <summary>
        /// A new Activity is created only to reach the scheduler; reading and cancelling are done
        /// through separate accesses.
        /// </summary>
        static JobScheduler Scheduler => PlattformSpecific.Android.Jobs.CJobSchedulerHelper.GetJobScheduler(new Activity());

        [Fact]
        public void Start_ZeigtHauptseiteUndPlantDenHintergrundjob()
        {
            // Saved because CZugangsdaten.Current is shared across the collection; the finally
            // block restores it.
            T_VerbindungsTyp Vorher = CZugangsdaten.Current.m_VerbindungsTyp;
            try
            {
                CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
                // Cancelling first means the Single below sees only the job that this start
                // schedules.
                Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
                new CStart().Starte();

                // The test looks up the job only after the root page has been sent Appearing. This
                // test does not run the main thread, so Appearing is sent by hand.
                var Navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);
                ((IPageController)Assert.IsType<MainPageMFAutftrag>(Navigation.RootPage)).SendAppearing();

                JobInfo Job = Scheduler.AllPendingJobs.Single(j => j.Id == CJobMain.AktualisierungImHintergrundService_JOB_ID);
                Assert.Equal(typeof(DatenaktualisierungAuftragImHintergrundService).FullName, Job.Service.ClassName);
                // The interval in ms is the config's minutes times 60000; for example, 30 minutes
                // gives 1,800,000.
                Assert.Equal(CDatenaktualisierungMFAuftragNetworkConfig.Current.m_AktualisierungZeitspanneInMinuten.m_Value * 60000, Job.IntervalMillis);
            }
            finally
            {
                CZugangsdaten.Current.m_VerbindungsTyp = Vorher;
                Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
                CSpecialFeaturesBase.InitBase((ISpecialFeaturesBase)null);
            }
        }

        /// <summary>The background job scheduled as the app schedules it, run to its end.</summary>
        static async Task LaufeHintergrundjob()
        {
            // Schedules under the app's job id, with the service class as its component. The
            // period of 1,800,000 ms is 30 minutes.
            Scheduler.Schedule(new JobInfo.Builder(CJobMain.AktualisierungImHintergrundService_JOB_ID, new Android.Content.ComponentName(new Activity(),
                Java.Lang.Class.FromType(typeof(DatenaktualisierungAuftragImHintergrundService)))).SetPeriodic(1800000).Build());
            // Whichever task finishes first is returned. Assert.Same fails if the 60-second delay
            // wins, and in that case the run is left going, not awaited.
            Task Lauf = JobScheduler.RunPendingJob();
            Assert.Same(Lauf, await Task.WhenAny(Lauf, Task.Delay(TimeSpan.FromSeconds(60))));
        }

        [Fact]
        public async Task Hintergrundjob_FragtDenServerUndMeldetSichMitDemTitelDerApp_HoltDieAuftragsrechte()
        {
            var Server = new EnterpriseApplications.Tests.WebServer.StandInServer();
            await Server.Start(Daten =>
            {
                // The planner note is taken from max (the first user) on the server.
                string Datei = System.IO.Path.Combine(Daten, "users.xml"), Text = System.IO.File.ReadAllText(Datei);
                // Finds the first "<PlanerNotiz>1" and replaces those 14 characters with
                // "<PlanerNotiz>0". If the text is missing, i is -1 and Remove throws.
                int i = Text.IndexOf("<PlanerNotiz>1");
                System.IO.File.WriteAllText(Datei, Text.Remove(i, 14).Insert(i, "<PlanerNotiz>0"));
            });
            CZugangsdaten Z = CZugangsdaten.Current;
            (Z.m_VerbindungsTyp, Z.m_Url1, Z.m_Url2, Z.m_Login, Z.m_Password) = (T_VerbindungsTyp.WebServer, Server.m_Url, "", "max", "geheim");
            // The rights file is deleted beforehand, so the file read afterwards can only come
            // from this run.
            string Rechte = System.IO.Path.Combine(ObbeNexAppData.Dir, "PermissonAuftrag.xml");
            System.IO.File.Delete(Rechte);
            CDienst.VergissLetztenStart();
            try
            {
                await LaufeHintergrundjob();

                // Single fails if the run showed no notification or more than one.
                Notification n = NotificationManager.Shown.Single();
                Assert.Equal("MF Auftrag Mobil", n.Title);
                Assert.Contains(" gestartet, 0 wartende 0 aktive Prozesse", n.Text);
                // The run fetched the order rights: a right revoked at the server no longer holds.
                Assert.Contains("<PlanerNotiz>0</PlanerNotiz>", System.IO.File.ReadAllText(Rechte));
                // The in-memory rights follow the file: with the revoked right, the planner note
                // is no longer shown.
                Assert.False(global::LibAuftrag.Base.CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeigePlanerNotiz);
            }
            finally
            {
                Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
                CDienst.VergissLetztenStart();
                // The server stops only after the job has been cancelled and the start time
                // cleared.
                await Server.Stop();
            }
        }

        /// <summary>
        /// Returns the element and then all its logical children recursively, depth first, with
        /// each parent before its children.
        /// </summary>
        static IEnumerable<Element> Alle(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Alle));

        [Fact]
        public void Teilen_DieAndereAppLiestDieDateiUeberDenProviderDerApp()
        {
            FileSystem.SetAppDataDirectory(ObbeNexAppData.Dir);
            // Creates the PDFAndPictures folder under the app data set on the line before, if it
            // does not exist yet.
            MFFSFile Pdf = MFFSFileSystem.Current.AppData.CreateSubdirectory("PDFAndPictures").GetFile("4711_Plan.pdf");
            File.WriteAllText(Pdf.FullName, "%PDF-1.4 Plan");
            string Gelesen = null;
            // Keeps the last line the receiving app reports, so it can be compared after the
            // share.
            Action<string> Leser = z => Gelesen = z;
            ReceivingApp.Read += Leser;
            try
            {
                new CStart().Starte();
                // The share command runs on a list item for the file. The null argument is passed
                // to its constructor.
                new CListViewListenModus_Teilen(null).Execute(new CListViewItemFile(Pdf));

                // The expected line reads as: the SEND action, the PDF MIME type, a content URI
                // made of the app's authority, the folder and the file name, then a read of 13
                // bytes, which is the length of "%PDF-1.4 Plan".
                Assert.Equal("other app: android.intent.action.SEND (application/pdf) content://de.belnera.valtalix/PDFAndPictures/4711_Plan.pdf: read 4711_Plan.pdf, 13 bytes", Gelesen);
            }
            finally
            {
                // Read is an event on the type itself, so the handler is removed so it does not
                // outlive this test.
                ReceivingApp.Read -= Leser;
                Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
                CSpecialFeaturesBase.InitBase((ISpecialFeaturesBase)null);
            }
        }

        [Fact]
        public void BenachrichtigungenAus_HauptseiteZeigtDieGlocke()
        {
            try
            {
                new CStart().Starte();
                var Seite = Assert.IsType<MainPageMFAutftrag>(((NavigationPage)Application.Current.MainPage).RootPage);
                ((IPageController)Seite).SendAppearing();
                // Finds the bell by its image file. Single fails if no shortcut image or more than
                // one uses Glocke.png.
                CShortcutImage Glocke = Alle(Seite).OfType<CShortcutImage>().Single(i => (i.Source as FileImageSource)?.File == "Glocke.png");
                Assert.False(Glocke.IsVisible);

                // The user switches the app's notifications off in the device settings and comes back.
                NotificationManagerCompat.NotificationsEnabled = false;
                // Calls the page's OnResume directly, as happens when the user comes back to the
                // app.
                Seite.OnResume();

                Assert.True(Glocke.IsVisible);
            }
            finally
            {
                // Switches notifications back on, because the flag is static and other tests read
                // it.
                NotificationManagerCompat.NotificationsEnabled = true;
                Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
                CSpecialFeaturesBase.InitBase((ISpecialFeaturesBase)null);
            }
        }
    }
}
