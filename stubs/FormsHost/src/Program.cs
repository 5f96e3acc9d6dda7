// Stand-in for the phone and its screen: the Android device with the Xamarin.Forms renderer, which cannot be had
// here. It starts an app the way its platform does (the app's Android MainActivity and its OnCreate), sends the
// start, sleep, resume, stop and page appearing calls, runs the app's main-thread work and timers
// (FormsPlatform's queue), prints the page on top with every input numbered and passes the user's commands from
// standard input on to the controls. It renders and passes input on; it holds no app logic.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FormsPlatform;
using ObbeNex.AcrIOReplacement;
using PlattformSpecific.NotificationImpl;
using Plugin.Media;
using TouchTracking;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;

namespace FormsHost
{
    /// <summary>
    /// Runs one of two apps behind a text console in place of a phone. Main reads the options,
    /// starts the app's activity through the Android lifecycle calls, then loops: the platform
    /// queue runs the app's work until a command line, a new dialog or toast, a quit request or the
    /// end of input arrives. Each command goes through Execute, which turns a number into the
    /// control recorded on the last printed screen and drives that control. Settle then runs the
    /// queued work and sends Appearing and Disappearing, and Render lays out and prints the top
    /// page, numbering the controls afresh. At the end the app is sent to the background and its
    /// activity gets OnDestroy.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Printed when the app name is missing or unknown (exit code 2) and for any command
        /// Execute does not know.
        /// </summary>
        const string Usage = @"Usage: FormsHost [--appdata DIR] [--intent URI] [--calendar FILE] PelbeRen|ValtaLix   (app data: DIR, default
                   ./appdata; the app's activity gets the intent URI as printed for an intent sent to another app;
                   the phone's calendar holds the events of the iCalendar FILE)
Commands, one a line on standard input:
  tap N              tap control N (button, row, toolbar or menu item, tappable area, switch, check box, ...)
  type N TEXT        type TEXT into entry or editor N (an entry then gets its Enter)
  pick N ITEM        choose ITEM in picker N; a date (2026-12-24) or time (14:30); on/off for a switch or check box
  draw N X,Y X,Y ... drag a finger over drawing area N (points in the area's own units)
  back               the device's back key
  answer TEXT        press the button TEXT of the open alert or action sheet, or enter TEXT into the open prompt
  qr TEXT            the camera sees a QR code with TEXT (\n for a new line)
  photo FILE         the next photo the camera takes or the gallery gives is FILE
  nfc SERIAL         an NFC tag with SERIAL is held to the device
  alarm              the next alarm the app set goes off now
  action N           tap action N of the notifications shown
  intent URI         the running app gets the intent URI (intent:#Intent;action=...;S.name=value;end) as a new intent
  call NUMBER[, NAME] a call from NUMBER (NAME: the caller in the phone's contacts) comes in: it goes into the call log
  job                the job scheduler runs the scheduled job now
  battery on|off     in the device settings: battery optimisation for the app on or off (the app sleeps meanwhile)
  notifications on|off  in the device settings: the app's notifications allowed or not (the app sleeps meanwhile)
  wait [SECONDS]     let the app run for a while (default 1 s)
  sleep / resume     the app goes to the background / comes back
  quit               the app stops (its activity is destroyed); so does the end of the input";

        /// <summary>
        /// A numbered ListView row; tapping it calls NotifyRowTapped with this index and cell.
        /// </summary>
        record ListRow(ListView List, int Index, Cell Cell);
        /// <summary>
        /// A numbered CollectionView item; it holds the item and not its view, so a tap selects the
        /// item.
        /// </summary>
        record ItemRow(SelectableItemsView View, object Item);

        /// <summary>
        /// Typed as object because its lifecycle methods are looked up by name in CallActivity,
        /// public or not.
        /// </summary>
        static object m_Activity;                                // the Android activity the app runs in
        /// <summary>
        /// Built as "de.belnera." plus the lower-cased app name; an intent for any other package is
        /// printed instead of delivered.
        /// </summary>
        static string m_Package;                                 // the app's package: intents for others are printed
        static string m_StartIntent;                             // --intent: the intent URI the app is started with
        /// <summary>
        /// Filled by Notifications, which only the "alarm" command calls; "action N" reads entry
        /// N-1.
        /// </summary>
        static readonly List<Android.App.Notification.Action> m_Actions = new List<Android.App.Notification.Action>();
        /// <summary>
        /// Entry N-1 is control [N]; Render clears the list and numbers again, so a number is valid
        /// only for the screen printed last.
        /// </summary>
        static readonly List<object> m_Controls = new List<object>();   // what the numbers on the last screen stand for
        /// <summary>
        /// Also the subscriber object of the MessagingCenter subscriptions; only the first entry is
        /// printed and answered.
        /// </summary>
        static readonly List<object> m_Dialogs = new List<object>();    // alerts, action sheets and prompts to answer
        /// <summary>
        /// Filled by the ToastShown handler and emptied by Render; both lock it.
        /// </summary>
        static readonly List<string> m_Toasts = new List<string>();
        /// <summary>
        /// The reader thread adds each input line; CompleteAdding at the end of input makes
        /// IsCompleted true, which ends the main loop.
        /// </summary>
        static readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
        /// <summary>
        /// The page chain that last got Appearing; Settle compares the current chain with it.
        /// </summary>
        static List<Page> m_Shown = new List<Page>();
        /// <summary>
        /// Line writes here; Render points it at TextWriter.Null for its first walk, which only
        /// prepares the elements.
        /// </summary>
        static TextWriter m_Out = Console.Out;
        /// <summary>
        /// Volatile because event handlers set them and the RunUntil predicate reads them; m_Quit
        /// comes from QuitRequested, m_Dirty from new dialogs and toasts.
        /// </summary>
        static volatile bool m_Quit, m_Dirty;
        /// <summary>
        /// True while the app is in the background; SleepResume keeps it, Render and Execute check
        /// it.
        /// </summary>
        static bool m_Asleep;

        /// <summary>
        /// Returns 2 for a bad command line, 1 when StartApp returns false, else 0.
        /// </summary>
        static int Main(string[] args)
        {
            string appName = null, appData = "appdata";
            // A --calendar file is read while the options are parsed. Any other argument becomes
            // the app name, the last one winning, so an option given last without its value
            // ("--appdata" alone) becomes the name and leads to the usage text.
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--appdata" && i + 1 < args.Length)
                    appData = args[++i];
                else if (args[i] == "--intent" && i + 1 < args.Length)
                    m_StartIntent = args[++i];
                else if (args[i] == "--calendar" && i + 1 < args.Length)
                    ReadCalendar(args[++i]);
                else
                    appName = args[i];
            if (appName != "PelbeRen" && appName != "ValtaLix")
            {
                Console.WriteLine(Usage);
                return 2;
            }

            // The device is a German phone: the apps format dates and numbers with its culture.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            // PlatformServices.Init comes first; the app data directory is set before the MFFS
            // root is built from FileSystem.AppDataDirectory.
            PlatformServices.Init();
            FileSystem.SetAppDataDirectory(appData);
            MFFSFileSystem.Current.AppData = new MFFSDirectory(FileSystem.AppDataDirectory);
            // Every alert, action sheet and prompt any page raises is queued and marks the screen
            // for printing.
            MessagingCenter.Subscribe<Page, AlertArguments>(m_Dialogs, Page.AlertSignalName, (page, a) => AddDialog(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(m_Dialogs, Page.ActionSheetSignalName, (page, a) => AddDialog(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(m_Dialogs, Page.PromptSignalName, (page, a) => AddDialog(a));
            CNotificator.ToastShown += (text, duration) => { lock (m_Toasts) m_Toasts.Add(text); m_Dirty = true; };
            PlatformServices.QuitRequested += () => m_Quit = true;
            Android.Content.ReceivingApp.Read += Console.WriteLine;    // the other app a file is handed to

            // The input thread starts only after the app runs, so no command reaches an app that
            // is not yet created.
            if (!StartApp(appName))
                return 1;
            // A background thread, so a ReadLine still blocked does not keep the process alive
            // after the loop ends.
            new Thread(() =>
            {
                for (string l; (l = Console.ReadLine()) != null;)
                    m_Lines.Add(l);
                m_Lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            // The start screen is settled and printed before the first command is read.
            Settle();
            Render();
            while (!m_Quit)
            {
                // Between commands the app's timers and main-thread work go on.
                string line = null;
                // The predicate short-circuits: while m_Quit or m_Dirty is set no line is taken,
                // so a waiting line stays queued for the next round. TryTake fills line as a side
                // effect; a null line afterwards means a redraw, a quit or the end of input.
                PlatformServices.RunUntil(() => m_Quit || m_Dirty || m_Lines.TryTake(out line) || m_Lines.IsCompleted, TimeSpan.FromDays(1));
                if (line == null)
                {
                    if (m_Dirty && !m_Quit)
                    {
                        Render();
                        continue;
                    }
                    break;
                }
                // Echoes commands read from a file or pipe so the transcript shows each command
                // above its screen.
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                if (!Execute(line.Trim()))
                    break;
                Settle();
                Render();
            }
            // m_Quit is only set by QuitRequested, so this line appears only when the app asked to
            // close; quit and end of input leave without it.
            if (m_Quit)
                Console.WriteLine("(the app closed itself)");
            // The app stops as on Android: into the background, then its activity is destroyed.
            SleepResume(true);
            CallActivity("OnDestroy");
            // Runs the work OnDestroy queued before the process ends.
            Settle();
            return 0;
        }

        // The phone's calendar gets the events (start and summary) of an iCalendar file.
        static void ReadCalendar(string file)
        {
            // Only the start and the summary of each VEVENT are kept. For
            // "DTSTART;TZID=X:20261224T143000" the text after the first colon, 20261224T143000,
            // becomes 24 December 2026 14:30. A trailing Z is dropped and the time kept as
            // written, a date-only value gives midnight, and an event with no parsable start is
            // skipped. File.ReadAllLines throws for a missing file.
            DateTime? start = null;
            string summary = "";
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.StartsWith("BEGIN:VEVENT"))
                    (start, summary) = (null, "");
                else if (line.StartsWith("DTSTART") && DateTime.TryParseExact(line.Substring(line.IndexOf(':') + 1).TrimEnd('Z'),
                             new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
                    start = d;
                else if (line.StartsWith("SUMMARY:"))
                    summary = line.Substring(8);
                else if (line.StartsWith("END:VEVENT") && start.HasValue)
                    Android.Provider.CalendarContract.Events.AddEvent(start.Value, summary);
            }
        }

        static bool StartApp(string name)
        {
            // Both apps are installed on this device; an intent for this app reaches its activity as a new intent,
            // one for the other app is printed in the form --intent and the "intent" command take.
            Android.Content.PM.PackageManager.Install("de.belnera.pelberen");
            Android.Content.PM.PackageManager.Install("de.belnera.valtalix");
            // For "ValtaLix" this gives "de.belnera.valtalix", one of the two packages installed
            // above.
            m_Package = "de.belnera." + name.ToLowerInvariant();
            // An intent with no package, or with this app's own, goes to the running activity as
            // OnNewIntent.
            Android.Content.Context.m_StartActivity = i =>
            {
                if (i.Package != null && i.Package != m_Package)
                    Console.WriteLine($"intent for {i.Package}: {i.ToUri(Android.Content.IntentUriType.Scheme)}");
                else
                    CallActivity("OnNewIntent", new object[] { i });
            };
            // As Android does: a fresh start is OnCreate(no saved state) with the launching intent, which loads the
            // app, then OnStart and OnResume; the Forms activity hands these on to the Application (SendStart, SendResume).
            m_Activity = name == "PelbeRen" ? new PelbeRen.Droid.MainActivity() : new ValtaLix.Droid.MainActivity();
            ((Android.App.Activity)m_Activity).Intent = m_StartIntent == null ? new Android.Content.Intent(Android.Content.Intent.ActionMain).SetPackage(m_Package)
                : Android.Content.Intent.ParseUri(m_StartIntent, Android.Content.IntentUriType.Scheme);
            // The one argument is the saved state, null for a fresh start.
            CallActivity("OnCreate", new object[] { null });
            CallActivity("OnStart");
            CallActivity("OnResume");
            return true;
        }

        /// <summary>
        /// Takes the first instance method, public or not, with this name and argument count; if
        /// none matches, nothing is called and nothing is reported.
        /// </summary>
        static void CallActivity(string name, object[] args = null)
        {
            args = args ?? new object[0];
            m_Activity.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)?.Invoke(m_Activity, args);
        }

        // The notifications on show, their actions numbered for "action N".
        static void Notifications()
        {
            // The action buttons of all shown notifications are numbered in one row, in the order
            // Shown gives. With two notifications of 2 and 1 actions the buttons are {1} {2} and
            // {3}.
            m_Actions.Clear();
            foreach (Android.App.Notification n in Android.App.NotificationManager.Shown)
            {
                m_Actions.AddRange(n.Actions);
                Console.WriteLine("notification: " + n + string.Concat(n.Actions.Select(x => $"  {{{m_Actions.IndexOf(x) + 1}}} {x.Title}")));
            }
        }

        /// <summary>
        /// Nothing happens when the app is already in the asked state. Otherwise the activity goes
        /// through OnPause and OnStop, or OnRestart, OnStart and OnResume; without an activity the
        /// Application gets SendSleep or SendResume directly.
        /// </summary>
        static void SleepResume(bool sleep)
        {
            if (m_Asleep == sleep)
                return;
            if (m_Activity == null && sleep)
                Application.Current?.SendSleep();
            else if (m_Activity == null)
                Application.Current?.SendResume();
            else
                foreach (string step in sleep ? new[] { "OnPause", "OnStop" } : new[] { "OnRestart", "OnStart", "OnResume" })
                    CallActivity(step);
            m_Asleep = sleep;
        }

        /// <summary>
        /// Setting m_Dirty ends the main loop's wait so the dialog is printed at once.
        /// </summary>
        static void AddDialog(object args)
        {
            m_Dialogs.Add(args);
            m_Dirty = true;
        }

        // Runs the main-thread work until it has been quiet for a moment, then sends Appearing/Disappearing to the
        // pages that came on or left the screen, as a renderer does, and goes on while that starts more work.
        static void Settle()
        {
            // At most 10 rounds. In each, pending work runs until 300 ms pass with none, or 5 s in
            // all. If the page chain then equals the one that last appeared, it stops. Otherwise
            // the pages that left get Disappearing, innermost first, and every page of the new
            // chain gets Appearing, which may queue more work for the next round.
            for (int round = 0; round < 10; round++)
            {
                var all = System.Diagnostics.Stopwatch.StartNew();
                var quiet = System.Diagnostics.Stopwatch.StartNew();
                while (quiet.ElapsedMilliseconds < 300 && all.ElapsedMilliseconds < 5000)
                    if (PlatformServices.RunPending() > 0)
                        quiet.Restart();
                    else
                        Thread.Sleep(10);
                List<Page> chain = Chain();
                if (chain.SequenceEqual(m_Shown))
                    return;
                foreach (Page page in m_Shown.Except(chain).Reverse())
                    page.SendDisappearing();
                m_Shown = chain;
                foreach (Page page in chain)
                    page.SendAppearing();
            }
        }

        // The pages on screen, outermost first: the top modal page (else MainPage) and the current pages inside it.
        static List<Page> Chain()
        {
            // With a FlyoutPage whose flyout is closed and whose Detail is a NavigationPage
            // showing page X, the chain is the FlyoutPage, the NavigationPage and X. An open modal
            // page takes the place of MainPage as the start. The loop ends at a page that is not a
            // page container.
            var chain = new List<Page>();
            Application app = Application.Current;
            if (app?.MainPage == null)
                return chain;
            IReadOnlyList<Page> modals = app.NavigationProxy.ModalStack;
            for (Page page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage; page != null;)
            {
                chain.Add(page);
                page = page is FlyoutPage f ? (f.IsPresented ? f.Flyout : f.Detail) : (page as IPageContainer<Page>)?.CurrentPage;
            }
            return chain;
        }

        static void Render()
        {
            // Cleared first, so a dialog or toast raised while printing marks the screen for
            // another print.
            m_Dirty = false;
            List<Page> chain = Chain();
            if (chain.Count == 0 || m_Asleep)
            {
                Console.WriteLine(m_Asleep ? "(the app is in the background)" : "(no page)");
                return;
            }
            Page top = chain[chain.Count - 1];
            // Like a screen: every element gets its renderer (IsPlatformEnabled), then the page gets the screen's size.
            foreach (Page page in chain)
                page.IsPlatformEnabled = true;
            // The silent first walk enables every visible element before the layout, so the
            // printing walk sees laid-out sizes (a drawing area's width and height). Its numbers
            // are thrown away when m_Controls is cleared.
            m_Out = TextWriter.Null;
            Walk(top, 0, false);
            // The outermost page gets the whole screen; the inner pages get their space from it.
            chain[0].Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));

            m_Out = Console.Out;
            m_Controls.Clear();
            Console.WriteLine();
            Console.WriteLine($"=== {top.Title} ===" + (Application.Current.NavigationProxy.ModalStack.Count > 0 ? " (modal)" : "") + (top.IsBusy ? " (busy)" : ""));
            // Toolbar items come from every page in the chain and are numbered before the page
            // body, so they get the lowest numbers. Any order other than Secondary counts as
            // primary and goes on the "toolbar" line.
            List<ToolbarItem> items = chain.SelectMany(p => p.ToolbarItems).ToList();
            foreach (ToolbarItemOrder order in new[] { ToolbarItemOrder.Primary, ToolbarItemOrder.Secondary })
            {
                var shown = items.Where(t => (t.Order == ToolbarItemOrder.Secondary) == (order == ToolbarItemOrder.Secondary))
                    .Select(t => $"[{Add(t)}] {(string.IsNullOrEmpty(t.Text) ? "(icon " + Name(t.IconImageSource) + ")" : t.Text)}{(t.IsEnabled ? "" : " (disabled)")}").ToList();
                if (shown.Count > 0)
                    Console.WriteLine((order == ToolbarItemOrder.Primary ? "toolbar: " : "menu: ") + string.Join("  ", shown));
            }
            Walk(top, 0, false);
            // Only the oldest dialog is printed; the others wait their turn behind it.
            if (m_Dialogs.Count > 0)
                Console.WriteLine(m_Dialogs[0] switch
                {
                    AlertArguments a => $"--- alert: {a.Title} ---\n{a.Message}\nanswer: {string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(s => s != null))}",
                    ActionSheetArguments s => $"--- choose: {s.Title} ---\nanswer: {string.Join(" | ", SheetOptions(s))}",
                    PromptArguments p => $"--- prompt: {p.Title} ---\n{p.Message}\nanswer: the text (\"{p.InitialValue}\"), or {p.Cancel}",
                    _ => ""
                });
            lock (m_Toasts)
            {
                foreach (string toast in m_Toasts)
                    Console.WriteLine("toast: " + toast);
                m_Toasts.Clear();
            }
        }

        // Prints an element and what it holds. Inside a row or a tappable area (quiet) the labels and images are
        // already summed up in the row's line; only the inputs are listed below it.
        static void Walk(Element e, int depth, bool quiet)
        {
            // An invisible element is skipped with everything in it. Inputs print one numbered
            // line and their children are not walked. A running ActivityIndicator prints an
            // unnumbered line. A label prints only outside a row or tappable area and when it has
            // no tap recognizer itself. An element with a TouchEffect is a drawing area, checked
            // before taps. A tappable view prints its texts and walks its children quietly one
            // level deeper; layouts, pages and images print nothing of their own.
            if (e is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                visual.IsPlatformEnabled = true;
            }
            string off = e is VisualElement { IsEnabled: false } ? " (disabled)" : "";
            switch (e)
            {
                case Button b: Line(depth, Add(b), "button: " + b.Text + off); return;
                case ImageButton ib: Line(depth, Add(ib), "image button: " + Name(ib.Source) + off); return;
                case Entry en: Line(depth, Add(en), $"entry: \"{en.Text}\"" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" ({en.Placeholder})") + off); return;
                case Editor ed: Line(depth, Add(ed), $"editor: \"{ed.Text}\"" + off); return;
                case Switch sw: Line(depth, Add(sw), "switch: " + (sw.IsToggled ? "on" : "off") + off); return;
                case CheckBox cb: Line(depth, Add(cb), "check box: " + (cb.IsChecked ? "on" : "off") + off); return;
                case RadioButton rb: Line(depth, Add(rb), $"radio: {rb.Content as string ?? Texts(rb.Content as Element)} " + (rb.IsChecked ? "on" : "off") + off); return;
                // With nothing chosen (SelectedIndex -1) the shown choice is empty.
                case Picker pk: Line(depth, Add(pk), $"picker {pk.Title}: \"{(pk.SelectedIndex >= 0 ? pk.Items[pk.SelectedIndex] : "")}\" of {string.Join(" | ", pk.Items)}" + off); return;
                case DatePicker dp: Line(depth, Add(dp), $"date: {dp.Date:yyyy-MM-dd}" + off); return;
                case TimePicker tp: Line(depth, Add(tp), $"time: {tp.Time:hh\\:mm}" + off); return;
                case ActivityIndicator ai: if (ai.IsRunning) Line(depth, 0, "(busy)"); return;
                case ListView lv: ListRows(lv, depth); return;
                case SelectableItemsView cv: ItemRows(cv, depth); return;
                case Label l when !quiet && !Tappable(l): Line(depth, 0, LabelText(l)); return;
            }
            if (e is View area && area.Effects.OfType<TouchEffect>().Any())
            {
                Line(depth, Add(area), $"drawing area {area.Width:0}x{area.Height:0}" + off);
                return;
            }
            if (e is View tappable && Tappable(tappable))
            {
                Line(depth, Add(tappable), "tap: " + Texts(tappable) + off);
                quiet = true;
                depth++;
            }
            foreach (Element child in ((IElementController)e).LogicalChildren)
                Walk(child, depth, quiet);
        }

        // ListView rows as its renderer makes them: the cells from the ItemTemplate (or selector) with their item.
        // (The apps use no grouped lists.)
        static void ListRows(ListView lv, int depth)
        {
            // Each templated cell is one numbered row; a ViewCell's view is walked quietly one
            // level deeper, so its inputs get their numbers right after the row.
            ITemplatedItemsList<Cell> cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                Line(depth, Add(new ListRow(lv, i, cells[i])), "row: " + CellText(cells[i]));
                if (cells[i] is ViewCell vc && vc.View != null)
                    Walk(vc.View, depth + 1, true);
            }
        }

        static string CellText(Cell cell) => cell switch
        {
            TextCell t => string.Join(" | ", new[] { t.Text, t.Detail }.Where(s => !string.IsNullOrEmpty(s))),
            ViewCell v => Texts(v.View),
            _ => ""
        };

        // CollectionView rows: each item's view from the ItemTemplate (or selector) with the item as BindingContext.
        static void ItemRows(SelectableItemsView cv, int depth)
        {
            // A new view is made for each item on every walk, twice per Render, with the item as
            // its BindingContext and the CollectionView as its parent. Without a template the row
            // shows item.ToString(); a null ItemsSource gives no rows.
            foreach (object item in cv.ItemsSource ?? new object[0])
            {
                DataTemplate template = cv.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, cv) : cv.ItemTemplate;
                var view = template?.CreateContent() as View;
                if (view != null)
                {
                    view.BindingContext = item;
                    view.Parent = cv;
                }
                Line(depth, Add(new ItemRow(cv, item)), "row: " + (view != null ? Texts(view) : item?.ToString()));
                if (view != null)
                    Walk(view, depth + 1, true);
            }
        }

        static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>
        /// Plain Text first, then the formatted text as a string, else an empty string.
        /// </summary>
        static string LabelText(Label l) => l.Text ?? l.FormattedText?.ToString() ?? "";

        /// <summary>
        /// Collects label texts and image names depth-first, leaving out invisible branches and
        /// empty texts. A grid with the label "Anna", a hidden label and the image file "x.png"
        /// gives "Anna | (image x.png)".
        /// </summary>
        static string Texts(Element e)
        {
            var parts = new List<string>();
            void Collect(Element x)
            {
                if (x == null || x is VisualElement { IsVisible: false })
                    return;
                if (x is Label l)
                    parts.Add(LabelText(l));
                else if (x is Image i)
                    parts.Add("(image " + Name(i.Source) + ")");
                foreach (Element child in ((IElementController)x).LogicalChildren)
                    Collect(child);
            }
            Collect(e);
            return string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// An image source of any other kind shows as "picture".
        /// </summary>
        static string Name(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            FontImageSource g => g.Glyph,
            null => "",
            _ => "picture"
        };

        /// <summary>
        /// The number is the list's count after adding, so the first control gets 1 and sits at
        /// index 0.
        /// </summary>
        static int Add(object control)
        {
            m_Controls.Add(control);
            return m_Controls.Count;
        }

        /// <summary>
        /// Two spaces per depth; number 0 prints the line without a number.
        /// </summary>
        static void Line(int depth, int number, string text) =>
            m_Out.WriteLine(new string(' ', 2 * depth) + (number > 0 ? $"[{number}] " : "") + text);

        static bool Execute(string line)
        {
            // At most three words: the command, the first argument and the rest of the line as
            // text. For "type 4 Hello world" arg is "4", text is "Hello world" and rest is "4
            // Hello world"; "answer", "qr", "photo", "intent", "call" and "nfc" use rest. Only the
            // command is lower-cased.
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            string command = words[0].ToLowerInvariant(), rest = line.Substring(words[0].Length).Trim();
            string arg = words.Length > 1 ? words[1] : "", text = words.Length > 2 ? words[2] : "";
            // Only screen input is refused in the background; photo, alarm, nfc, intent, call, job
            // and the settings still work.
            if (m_Asleep && "tap type pick draw back answer qr".Split(' ').Contains(command))
            {
                Console.WriteLine("The app is in the background: resume it first.");
                return true;
            }
            // With a dialog open only answer, back, quit and wait are taken.
            if (m_Dialogs.Count > 0 && command != "answer" && command != "back" && command != "quit" && command != "wait")
            {
                Console.WriteLine("A dialog is open: answer it first.");
                return true;
            }
            switch (command)
            {
                // False ends the main loop, which then stops the app.
                case "quit": return false;
                case "tap": Tap(Control(arg)); break;
                case "type": TypeText(Control(arg), text); break;
                case "pick": Pick(Control(arg), text); break;
                case "draw": Draw(Control(arg), text); break;
                case "back": Back(); break;
                case "answer": Answer(rest); break;
                case "qr":
                    // The scan is only tried when the scanner page is in the chain on screen; a
                    // typed \n becomes a line break in the code.
                    if (!Chain().Contains(ZXingScannerPage.Current) || !ZXingScannerPage.SimulateScan(rest.Replace("\\n", "\n")))
                        Console.WriteLine("No scanner is open.");
                    break;
                // The path is resolved against the host's current directory.
                case "photo": CrossMedia.NextImageFile = Path.GetFullPath(rest); break;
                // Seconds are read with a dot ("0.5"); a missing or unreadable value gives 1. The
                // predicate is never true, so the app runs for the whole time.
                case "wait": PlatformServices.RunUntil(() => false, TimeSpan.FromSeconds(double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double s) ? s : 1)); break;
                case "sleep": SleepResume(true); break;
                case "resume": SleepResume(false); break;
                case "alarm":
                    if (!Android.App.AlarmManager.FireNextAlarm())
                        Console.WriteLine("alarm: no alarm is set.");
                    Notifications();
                    break;
                case "action":
                    // Numbers refer to the list printed by the last "alarm".
                    if (int.TryParse(arg, out int a) && a >= 1 && a <= m_Actions.Count)
                        m_Actions[a - 1].ActionIntent.Send();
                    else
                        Console.WriteLine($"There is no notification action {arg}.");
                    break;
                case "intent": CallActivity("OnNewIntent", new object[] { Android.Content.Intent.ParseUri(rest, Android.Content.IntentUriType.Scheme) }); break;
                case "call":
                    // "call 030 1234, Caller" splits at the first comma into the number "030 1234"
                    // and the name "Caller"; without a comma the name is null.
                    string[] call = rest.Split(',', 2, StringSplitOptions.TrimEntries);
                    Android.Provider.CallLog.Calls.SimulateCall(call[0], call.Length > 1 ? call[1] : null);
                    break;
                case "battery": DeviceSetting(arg, on => Android.OS.PowerManager.BatteryOptimization = on); break;
                case "notifications": DeviceSetting(arg, on => AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled = on); break;
                case "nfc":
                    // The running activity first gets an empty new intent, then the tag goes to
                    // whatever listens for one.
                    if (m_Activity != null)
                        CallActivity("OnNewIntent", new object[] { new Android.Content.Intent() });   // as Android hands a tag scan to the running activity
                    if (!Plugin.NFC.CrossNFC.SimulateTag(rest.Trim()))
                        Console.WriteLine("nfc: nobody is listening for a tag.");
                    break;
                case "job":
                    // A null task means no job is scheduled. Otherwise the app's work runs until
                    // the job ends or 5 minutes pass. The notifications are printed afterwards,
                    // but their actions are not numbered.
                    System.Threading.Tasks.Task run = Android.App.Job.JobScheduler.RunPendingJob();
                    if (run == null)
                        Console.WriteLine("job: no job is scheduled.");
                    else if (!PlatformServices.RunUntil(run, TimeSpan.FromMinutes(5)))
                        Console.WriteLine("job: still running.");
                    foreach (Android.App.Notification n in Android.App.NotificationManager.Shown)
                        Console.WriteLine("notification: " + n);
                    break;
                default: Console.WriteLine(Usage); break;
            }
            return true;
        }

        // The user leaves the app for the device settings, switches one and comes back.
        static void DeviceSetting(string value, Action<bool> set)
        {
            // Only lower-case "on" and "off" are taken. The app sleeps while the setting changes
            // and comes back only if it was awake before, so a setting changed in the background
            // leaves it there.
            if (value != "on" && value != "off")
            {
                Console.WriteLine("Say on or off.");
                return;
            }
            bool awake = !m_Asleep;
            SleepResume(true);
            set(value == "on");
            if (awake)
                SleepResume(false);
        }

        /// <summary>
        /// Returns null for a number not on the last screen, a disabled element or toolbar item, or
        /// a read-only input; each case prints why, and every caller treats null as nothing to do.
        /// The check is made when the command runs, so a control disabled after printing is
        /// refused.
        /// </summary>
        static object Control(string number)
        {
            if (int.TryParse(number, out int n) && n >= 1 && n <= m_Controls.Count)
            {
                object control = m_Controls[n - 1];
                if (control is VisualElement { IsEnabled: false } || control is MenuItem { IsEnabled: false })
                    Console.WriteLine($"[{n}] is disabled.");
                else if (control is InputView { IsReadOnly: true })
                    Console.WriteLine($"[{n}] is read-only.");
                else
                    return control;
                return null;
            }
            Console.WriteLine($"There is no [{number}] on this screen.");
            return null;
        }

        /// <summary>
        /// Buttons get pressed, released and clicked in that order. A switch or check box flips, a
        /// radio button is only turned on. An ItemRow of a view with SelectionMode None reaches the
        /// default message. A drawing area gets one touch at its centre. The recognizer list is
        /// copied before firing, so a handler that changes it does not break the loop.
        /// </summary>
        static void Tap(object control)
        {
            switch (control)
            {
                case null: return;
                case Button b: b.SendPressed(); b.SendReleased(); b.SendClicked(); break;
                case ImageButton ib: ib.SendPressed(); ib.SendReleased(); ib.SendClicked(); break;
                case Switch sw: sw.IsToggled = !sw.IsToggled; break;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
                case RadioButton rb: rb.IsChecked = true; break;
                case ListRow r: r.List.NotifyRowTapped(r.Index, r.Cell); break;
                case ItemRow r when r.View.SelectionMode != SelectionMode.None: r.View.SelectedItem = r.Item; break;
                case MenuItem m: ((IMenuItemController)m).Activate(); break;
                case View v when v.Effects.OfType<TouchEffect>().Any(): Touch(v, new List<Point> { new Point(v.Width / 2, v.Height / 2) }); break;
                case View v when Tappable(v):
                    foreach (TapGestureRecognizer tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(v);
                    break;
                default: Console.WriteLine("Nothing happens: use type, pick or draw for it."); break;
            }
        }

        /// <summary>
        /// The new text replaces the old one; only an entry then gets Completed, as if Enter were
        /// pressed.
        /// </summary>
        static void TypeText(object control, string text)
        {
            switch (control)
            {
                case null: return;
                case Entry en: en.Text = text; en.SendCompleted(); break;
                case Editor ed: ed.Text = text; break;
                default: Console.WriteLine("It takes no text."); break;
            }
        }

        /// <summary>
        /// Picker items match trimmed and ignoring case, the first match winning. A date is tried
        /// in the invariant culture and then in the current one, so both "2026-12-24" and
        /// "24.12.2026" work. A time is read in the invariant culture ("14:30"). Switches, check
        /// boxes and radio buttons take on/true or off/false. Anything else falls to the message.
        /// </summary>
        static void Pick(object control, string item)
        {
            bool? on = item.ToLowerInvariant() switch { "on" or "true" => true, "off" or "false" => false, _ => null };
            switch (control)
            {
                case null: return;
                case Picker pk:
                    int index = pk.Items.ToList().FindIndex(s => string.Equals(s?.Trim(), item, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        Console.WriteLine("Choose one of: " + string.Join(" | ", pk.Items));
                    else
                        pk.SelectedIndex = index;
                    break;
                case DatePicker dp when DateTime.TryParse(item, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                                     || DateTime.TryParse(item, CultureInfo.CurrentCulture, DateTimeStyles.None, out date):
                    dp.Date = date.Date;
                    break;
                case TimePicker tp when TimeSpan.TryParse(item, CultureInfo.InvariantCulture, out TimeSpan time): tp.Time = time; break;
                case Switch sw when on != null: sw.IsToggled = on.Value; break;
                case CheckBox cb when on != null: cb.IsChecked = on.Value; break;
                case RadioButton rb when on != null: rb.IsChecked = on.Value; break;
                default: Console.WriteLine("It takes no such value (pickers: an item; dates: 2026-12-24; times: 14:30; switches: on/off)."); break;
            }
        }

        /// <summary>
        /// All points are parsed before any touch, so one bad point draws nothing. Decimals use a
        /// dot: "draw 5 10.5,20 30,40" gives two points.
        /// </summary>
        static void Draw(object control, string points)
        {
            if (control == null)
                return;
            var path = new List<Point>();
            foreach (string point in points.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = point.Split(',');
                if (xy.Length != 2 || !double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                    || !double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                {
                    Console.WriteLine("Points are given as X,Y X,Y ...");
                    return;
                }
                path.Add(new Point(x, y));
            }
            if (control is View v && v.Effects.OfType<TouchEffect>().Any() && path.Count > 0)
                Touch(v, path);
            else
                Console.WriteLine("That is no drawing area, or no points were given.");
        }

        /// <summary>
        /// One finger (id 1) goes down at the first point, moves through each further point and
        /// comes up at the last; a single point is pressed and released on the same spot.
        /// </summary>
        static void Touch(View view, List<Point> path)
        {
            TouchEffect.SendTouch(view, 1, TouchActionType.Pressed, path[0], true);
            foreach (Point point in path.Skip(1))
                TouchEffect.SendTouch(view, 1, TouchActionType.Moved, point, true);
            TouchEffect.SendTouch(view, 1, TouchActionType.Released, path[path.Count - 1], false);
        }

        // The back key: it closes an open dialog, else the top modal page or navigation page unless the page
        // handles it (OnBackButtonPressed); on the first page the app goes to the background.
        static void Back()
        {
            // An open dialog is closed first: an alert answers false, an action sheet and a prompt
            // answer null. Otherwise the top modal page is popped, or the first page sends the app
            // to the background, unless the page's back handler returns true. The pop is not
            // awaited; Settle runs it after the command.
            Application app = Application.Current;
            if (m_Dialogs.Count > 0)
            {
                object dialog = m_Dialogs[0];
                m_Dialogs.RemoveAt(0);
                if (dialog is AlertArguments a)
                    a.SetResult(false);
                else if (dialog is ActionSheetArguments s)
                    s.SetResult(null);
                else
                    ((PromptArguments)dialog).SetResult(null);
                return;
            }
            IReadOnlyList<Page> modals = app.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                    app.NavigationProxy.PopModalAsync();
            }
            else if (!app.MainPage.SendBackButtonPressed())
            {
                Console.WriteLine("(back on the first page: the app goes to the background; \"resume\" brings it back)");
                SleepResume(true);
            }
        }

        /// <summary>
        /// The buttons, then the destructive choice, then cancel, with null options left out.
        /// </summary>
        static IEnumerable<string> SheetOptions(ActionSheetArguments s) =>
            (s.Buttons ?? new string[0]).Append(s.Destruction).Append(s.Cancel).Where(o => o != null);

        /// <summary>
        /// Texts match trimmed and ignoring case. An alert answers true only for its Accept text;
        /// if Accept and Cancel are the same text, Accept wins. An action sheet gets its first
        /// matching option. A prompt takes any text, except its Cancel text, which answers null. An
        /// alert or sheet with no match stays open.
        /// </summary>
        static void Answer(string text)
        {
            if (m_Dialogs.Count == 0)
            {
                Console.WriteLine("No dialog is open.");
                return;
            }
            bool Is(string option) => option != null && string.Equals(option.Trim(), text, StringComparison.OrdinalIgnoreCase);
            object dialog = m_Dialogs[0];
            if (dialog is AlertArguments a && (Is(a.Accept) || Is(a.Cancel)))
            {
                m_Dialogs.RemoveAt(0);
                a.SetResult(Is(a.Accept));
            }
            else if (dialog is ActionSheetArguments s && SheetOptions(s).Any(Is))
            {
                m_Dialogs.RemoveAt(0);
                s.SetResult(SheetOptions(s).First(Is));
            }
            else if (dialog is PromptArguments p)
            {
                m_Dialogs.RemoveAt(0);
                p.SetResult(Is(p.Cancel) ? null : text);
            }
            else
                Console.WriteLine("Answer with one of the buttons.");
        }
    }
}
