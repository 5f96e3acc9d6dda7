/*
 * Drives the PelbeRen MainActivity through its lifecycle and checks which page ends up on top. The
 * cases are: the main page with the update job scheduled, pages opened by start data or by a
 * share, a reminder round trip against StandInServer, and the phone's calls and calendar. CStart
 * stores the start intent and then calls OnCreate, OnStart and OnResume; Neu delivers later
 * intents through OnNewIntent. Zeige runs the main thread until a matching page is on top, sending
 * Appearing to each new top page on the way. Tab reads a mail view's private tab list. Dispose
 * runs after every test: it clears the start callback, cancels the update job and resets the
 * special features.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.App.Job;
using Android.Content;
using EnterpriseApplications.Tests.ObbeNex;
using EnterpriseApplications.Tests.WebServer;
using FenveLio.Android;
using FormsPlatform;
using PelbeRen.Anrufmonitor.DocView;
using PelbeRen.Droid;
using PelbeRen.InterneMail.DocView;
using PelbeRen.InterneMail.Pages;
using PelbeRen.SpecialFeatures;
using PelbeRen.Termine.DocView;
using PlattformSpecific.Android;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;
using Xamarin.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.AndroidHeads
{
    /// <summary>The PelbeRen app's Android head (012): its start, start data, background job, reminders and the phone's calls.</summary>
    [Collection("ObbeNexAppData")]
    public class PelbeRenStartTests : IDisposable
    {
        /// <summary>
        /// The collection fixture is received but not kept; data paths come from the static
        /// ObbeNexAppData.Dir.
        /// </summary>
        public PelbeRenStartTests(ObbeNexAppData AppData) { }

        class CStart : MainActivity
        {
            /// <summary>
            /// The Intent is set before OnCreate so the activity sees its start data there. The
            /// method returns the activity itself so a test can chain later intents through Neu.
            /// </summary>
            public CStart Starte(Intent Start)
            {
                Intent = Start;
                OnCreate(null); OnStart(); OnResume();
                return this;
            }
            public void Neu(Intent Neu) => OnNewIntent(Neu);
        }

        class CDienst : DatenaktualisierungMFMobilImHintergrundService
        {
            /// <summary>
            /// Clears the service's stored last start time through SetLastStartZeit(null). The
            /// reminder test calls it before and after its run, so a time stored by one test does
            /// not carry into another.
            /// </summary>
            public static void VergissLetztenStart() => new CDienst().SetLastStartZeit(null);
        }

        /// <summary>
        /// Each access creates a new Activity only to reach the scheduler. The tests cancel through
        /// one access and read through another, so they rely on every access returning the same
        /// pending jobs.
        /// </summary>
        static JobScheduler Scheduler => PlattformSpecific.Android.Jobs.CJobSchedulerHelper.GetJobScheduler(new Activity());

        /// <summary>
        /// The page on top of the navigation stack. This throws if MainPage is not a
        /// NavigationPage.
        /// </summary>
        static Page Oben => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        /// <summary>Runs the main thread as the device does (a page coming on top gets Appearing) until the page on top is a T.</summary>
        static T Zeige<T>(Func<T, bool> Bedingung = null) where T : Page
        {
            // Remembers the last page that got Appearing. A page therefore gets one Appearing each
            // time it comes on top, not one on every pass of the loop.
            Page Gezeigt = null;
            PlatformServices.RunUntil(() =>
            {
                if (Oben != Gezeigt)
                    ((IPageController)(Gezeigt = Oben)).SendAppearing();
                return Oben is T t && (Bedingung == null || Bedingung(t));
            }, TimeSpan.FromSeconds(60));
            // The result of RunUntil is not checked. If the time ran out with some other page on
            // top, this assertion is what fails the test.
            return Assert.IsAssignableFrom<T>(Oben);
        }

        public void Dispose()
        {
            // The reminder test points m_StartActivity at a live activity, so it is reset here for
            // the tests that follow.
            Context.m_StartActivity = null;
            Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
            CSpecialFeatures.Init(null);
        }

        [Fact]
        public void Start_ZeigtHauptseiteUndPlantDenHintergrundjob()
        {
            CZugangsdaten.Current.m_VerbindungsTyp = T_VerbindungsTyp.WebServer;
            // Cancelling first makes the Single below see only the job that this start schedules.
            Scheduler.Cancel(CJobMain.AktualisierungImHintergrundService_JOB_ID);
            new CStart().Starte(new Intent(Intent.ActionMain));

            // The condition also waits for a pending job, because the page can show before the job
            // is planned.
            Zeige<global::PelbeRen.Pages.MainPage>(p => Scheduler.AllPendingJobs.Any());
            JobInfo Job = Scheduler.AllPendingJobs.Single(j => j.Id == CJobMain.AktualisierungImHintergrundService_JOB_ID);
            Assert.Equal(typeof(DatenaktualisierungMFMobilImHintergrundService).FullName, Job.Service.ClassName);
            // The interval comes from the network config in minutes times 60000. For example, 30
            // minutes gives 1,800,000 ms.
            Assert.Equal(CDatenaktualisierungNetworkConfig.Current.m_AktualisierungZeitspanneInMinuten.m_Value * 60000, Job.IntervalMillis);
        }

        [Fact]
        public void StartDaten_OeffnenIhreSeite()
        {
            // The command "iMail" opens a new internal mail, and EXTRA_TEXT is expected to show up
            // in its text tab. Tab stays null until the view has built its tabs, hence the ?. in
            // the condition.
            var Start = new CStart().Starte(new Intent(CActionMFMobil_Android.ACTION).PutExtra(CActionMFMobil_Android.EXTRA_BEFEHL, "iMail")
                .PutExtra(CActionMFMobil_Android.EXTRA_TEXT, "wegen Auftrag 4711").PutExtra(CActionMFMobil_Android.EXTRA_DOKUMENTE, "4711.xmfa"));
            Zeige<CInterneMailView_Neu>(v => Tab<CTabHeaderCtrlItem_Text>(v)?.GetText() == "wegen Auftrag 4711");

            // "iMailDocChat" arrives as a new intent to the running activity. It opens a mail view
            // whose m_ChatDocName is taken from EXTRA_DOKUMENTE.
            Start.Neu(new Intent(CActionMFMobil_Android.ACTION).PutExtra(CActionMFMobil_Android.EXTRA_BEFEHL, "iMailDocChat")
                .PutExtra(CActionMFMobil_Android.EXTRA_TEXT, "wegen Auftrag 4711").PutExtra(CActionMFMobil_Android.EXTRA_DOKUMENTE, "4711.xmfa"));
            Assert.Equal("4711.xmfa", Zeige<CInterneMailView>(v => v.m_ChatDocName != null).m_ChatDocName);

            string Bild = Path.Combine(ObbeNexAppData.Dir, "geteilt.png");
            File.WriteAllBytes(Bild, new byte[] { 137, 80, 78, 71 });
            // A plain system share of text plus a file URI. The text becomes the new mail's text,
            // and the file becomes a photo in the photo tab.
            Start.Neu(new Intent(Intent.ActionSend).SetType("image/png").PutExtra(Intent.ExtraText, "Schaden am Dach")
                .PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse(new Uri(Bild).AbsoluteUri)));
            var Mail = Zeige<CInterneMailView_Neu>(v => Tab<CTabHeaderCtrlItem_Text>(v)?.GetText() == "Schaden am Dach");
            // The photo's stored base64 content has to match the four bytes written to the shared
            // file.
            Assert.Equal("iVBORw==", Tab<CTabHeaderCtrlItem_iMailFotos>(Mail).m_Data.Single().m_ImageContentBase64);
        }

        /// <summary>The view's tab of type T; null until the view has built its tabs.</summary>
        static T Tab<T>(CInterneMailView_Neu View) where T : class =>
            (typeof(global::ObbeNex.Pages.CTabbedDialogBaseView).GetField("m_Tabs", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(View) as System.Collections.IEnumerable)?.OfType<T>().SingleOrDefault();

        /// <summary>
        /// The background job fetches the appointments and plans their reminders; the reminder's action opens the planner
        /// (showing today, not the appointment's day), which switches the reminder off at the server.
        /// </summary>
        [Fact]
        public async Task Hintergrundjob_PlantErinnerung_DerenAktionSchaltetSieAmServerAus()
        {
            // A fixed appointment id for the single appointment written into the server's data.
            const string Guid = "0c9e7b1e-5a3f-4d2b-9d4e-00000000e001";
            // Two days ahead at 10:00 local time, so the reminder lies in the future. It is
            // written to <Z> as UTC with milliseconds.
            DateTime Beginn = DateTime.Today.AddDays(2).AddHours(10);
            var Server = new StandInServer();
            // The callback rewrites the server's copy of its data before serving. XamTermine.xml
            // is given one appointment with <ER>1</ER>, which the action later has to turn into
            // <ER>0</ER>.
            await Server.Start(Daten => File.WriteAllText(Path.Combine(Daten, "docs", "XamTermine.xml"),
                $"<data><TRML><IT><G>{Guid}</G><Z>{Beginn.ToUniversalTime():yyyy-MM-ddTHH:mm:ss.fffZ}</Z><E>11:00:00</E><A>Abnahme Halle</A><ER>1</ER>" +
                "<NUAR><IT><N>Huber Max (M)</N><ID>1</ID><NA>0</NA></IT></NUAR></IT></TRML></data>"));
            try
            {
                CZugangsdaten Zugang = CZugangsdaten.Current;
                (Zugang.m_VerbindungsTyp, Zugang.m_Url1, Zugang.m_Url2, Zugang.m_Login, Zugang.m_Password) = (T_VerbindungsTyp.WebServer, Server.m_Url, "", "max", "geheim");
                CDienst.VergissLetztenStart();
                var Start = new CStart().Starte(new Intent(Intent.ActionMain));
                // Intents that the app starts are sent to this activity's OnNewIntent, so the
                // planner opened by the reminder action lands in the running activity.
                Context.m_StartActivity = Start.Neu;
                Zeige<global::PelbeRen.Pages.MainPage>(p => Scheduler.AllPendingJobs.Any());

                // RunPendingJob returns the run's task, and RunUntil keeps the main thread going
                // until that task ends. The assertion fails if the run takes more than 60 seconds.
                Assert.True(PlatformServices.RunUntil(JobScheduler.RunPendingJob(), TimeSpan.FromSeconds(60)));
                // Fires the alarm that the job planned from the fetched appointment. That produces
                // the notification titled "Terminerinnerung".
                Assert.True(AlarmManager.FireNextAlarm());
                Notification Erinnerung = NotificationManager.Shown.Single(n => n.Title == "Terminerinnerung");
                Assert.Contains("Abnahme Halle", Erinnerung.Text);

                // Sending the action's intent opens the planner. That change then has to reach the
                // server's file.
                Erinnerung.Actions.Single(a => a.Title == "Erinnerung ausschalten").ActionIntent.Send();
                string AmServer = "";
                // Zeige<Page> accepts any page, so here it only keeps the main thread running
                // while the condition re-reads the server file on each pass. AmServer keeps the
                // last text read, for the assertions below.
                Zeige<Page>(p => (AmServer = File.ReadAllText(Path.Combine(Server.m_Data, "docs", "XamTermine.xml"))).Contains("<ER>0</ER>"));
                Assert.Contains("<ER>0</ER>", AmServer);
                Assert.Contains("Abnahme Halle", AmServer);
            }
            finally
            {
                CDienst.VergissLetztenStart();
                // Clears the access rights loaded from the server during this test, so later tests
                // in the collection start without them.
                global::WebServerBase.Zugriffsrechte.CZugangsrecht.Current.Clear();
                // The app's last requests finish on its main thread, which the stop goes on running.
                PlatformServices.RunUntil(Server.Stop(), TimeSpan.FromSeconds(60));
            }
        }

        [Fact]
        public void AnrufeHandy_ZeigtDieAnrufeDesTelefons()
        {
            // Adds an entry to the simulated call log. The phone's call list is expected to show
            // it.
            Android.Provider.CallLog.Calls.SimulateCall("089 7654321", "Bauer Hans");
            new CStart().Starte(new Intent(Intent.ActionMain));
            // The call monitor is available only after the activity has started.
            Assert.True(CSpecialFeatures.HasAnrufmonitorHandy());

            CSpecialFeatures.ShowAnrufmonitorHandy(global::PelbeRen.Pages.MainPage.Current);
            var Liste = Zeige<CAnruflisteView>();
            Assert.Equal("Anrufe Handy", Liste.m_Doc.GetProjektTitle());
            var Anruf = ((CAnruflisteDoc)Liste.m_Doc).m_Anrufe.GetList().Single();
            // The list holds exactly this one call. Single fails if the log carries more than one.
            Assert.Equal(("089 7654321", "Bauer Hans"), (Anruf.m_XmlRufnummer.Value, Anruf.m_XmlTeilnehmer.Value));
        }

        [Fact]
        public void KalenderDesGeraets_ListetDieTermineDesTelefons()
        {
            // Adds an event to the simulated device calendar, which LeseTermine must read back as
            // its only entry.
            Android.Provider.CalendarContract.Events.AddEvent(new DateTime(2026, 12, 18, 9, 0, 0), "Zahnarzt");
            new CStart().Starte(new Intent(Intent.ActionMain));

            Assert.True(global::PelbeRen.CalendarFromOS.CCalendarFromOSAccess.HasCalendarFromOSAccess());
            Assert.Equal((new DateTime(2026, 12, 18, 9, 0, 0), "Zahnarzt"), global::PelbeRen.CalendarFromOS.CCalendarFromOSAccess.LeseTermine().Single());
        }
    }
}
