// Stand-in parts of the Xamarin.Forms device platform (see PlatformServices.cs): the main-thread
// SynchronizationContext, the animation ticker, the screen (Device.Info), the system styles and a folder store.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    // Awaits that started on the main thread resume through the main-thread queue, as on a device.
    class MainThreadSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => PlatformServices.Post(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    // Animation frames every 16 ms, run on the main thread.
    class MainThreadTicker : Ticker
    {
        Timer m_Timer;
        protected override void EnableTimer() =>
            m_Timer = new Timer(_ => PlatformServices.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer()
        {
            m_Timer?.Dispose();
            m_Timer = null;
        }
    }

    // A phone screen of 360 x 640 layout units at 3 pixels per unit.
    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    // The device's text styles (Device.Styles), sized like Android's.
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, double size) =>
                dictionary[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }

    // Application storage (used by Forms for its image cache) in a folder.
    class FolderStorage : IIsolatedStorageFile
    {
        readonly string m_Root;
        public FolderStorage(string root) { m_Root = root; Directory.CreateDirectory(root); }
        string Full(string path) => Path.Combine(m_Root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
