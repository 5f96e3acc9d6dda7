// Stand-in for the Xamarin.Forms platform services a device's renderer sets (Forms.Init on Android/iOS).
// Usage (host or test): FormsPlatform.PlatformServices.Init();  once, on the thread that is the main (UI) thread.
// It sets Device.PlatformServices, Device.Info (a 360x640 phone at 3x), Device.Idiom = Phone, and registers an
// ISystemResourcesProvider in DependencyService. There is no message loop: work posted to the main thread
// (Device.BeginInvokeOnMainThread, Device.StartTimer ticks, animation ticks, awaits resumed on the main thread)
// waits in a queue that the host drains with PlatformServices.RunPending(), or RunUntil(condition, timeout).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    public class PlatformServices : IPlatformServices
    {
        static readonly BlockingCollection<Action> m_Queue = new BlockingCollection<Action>();
        static int m_MainThreadId;
        static readonly HttpClient m_Http = new HttpClient();

        public PlatformServices(string runtimePlatform) { RuntimePlatform = runtimePlatform; }

        /// <summary>Sets up Xamarin.Forms for this machine; the calling thread becomes the main thread.</summary>
        public static void Init(string runtimePlatform = Device.Android)
        {
            m_MainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
            Device.PlatformServices = new PlatformServices(runtimePlatform);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        /// <summary>Raised when the app asks to quit (Device.PlatformServices.QuitApplication).</summary>
        public static event Action QuitRequested;
        /// <summary>Raised when the app asks the device to open a URI (Device.OpenUri / Launcher).</summary>
        public static event Action<Uri> UriOpened;

        /// <summary>Runs the main-thread work queued so far (and what it queues meanwhile); returns how many ran.</summary>
        public static int RunPending()
        {
            int n = 0;
            while (m_Queue.TryTake(out Action action))
            {
                action();
                n++;
            }
            return n;
        }

        /// <summary>Runs main-thread work until the condition holds or the timeout ends; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                var left = timeout - watch.Elapsed;
                if (left <= TimeSpan.Zero)
                    return false;
                if (m_Queue.TryTake(out Action action, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50)))
                    action();
            }
            return true;
        }

        /// <summary>Runs main-thread work until the task has finished (or the timeout ends).</summary>
        public static bool RunUntil(Task task, TimeSpan timeout) => RunUntil(() => task.IsCompleted, timeout);

        public static void Post(Action action) => m_Queue.Add(action);

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != m_MainThreadId;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform { get; }

        public void BeginInvokeOnMainThread(Action action) => Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                if (timer != null && !callback())
                {
                    timer.Dispose();
                    timer = null;
                }
            }), null, interval, interval);
        }

        public Ticker CreateTicker() => new MainThreadTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's text sizes (sp) for the named sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await m_Http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(Path.GetTempPath(), "FormsPlatformStore"));

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("[OpenUri] " + uri);
            UriOpened?.Invoke(uri);
        }

        public void QuitApplication() => QuitRequested?.Invoke();

        // Without native controls a view's size is estimated from its text and font size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Editor)?.Text ?? "";
            double fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? (view as Entry)?.FontSize ?? (view as Editor)?.FontSize ?? 14;
            if (fontSize <= 0)
                fontSize = 14;
            double width = Math.Max(text.Length * fontSize * 0.55, fontSize), lines = 1;
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            var size = new Size(width, lines * fontSize * 1.3 + (view is Label ? 0 : 16));
            return new SizeRequest(size, new Size(fontSize, fontSize * 1.3));
        }
    }
}
