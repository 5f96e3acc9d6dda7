// Stand-in for Mono.Android's Android.Content and Android.Net.Uri: the context with its system services
// (the job scheduler and the notification manager of this process), the component name of a service class,
// intents, and the content provider base with its manifest attribute.
using System;
using Android.App;
using Android.App.Job;
using Android.OS;

namespace Android.Content
{
    public partial class Context
    {
        public const string JobSchedulerService = "jobscheduler";
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";

        /// <summary>The system service of that name; null for a service this device does not have.</summary>
        public object GetSystemService(string name) => name switch
        {
            JobSchedulerService => JobScheduler.Instance,
            NotificationService => NotificationManager.Instance,
            PowerService => PowerManager.Instance,
            AlarmService => AlarmManager.Instance,
            _ => null
        };
    }

    /// <summary>Names a class of this app (here: a job service) for the system to create.</summary>
    public class ComponentName
    {
        internal readonly Java.Lang.Class m_Class;

        public ComponentName(Context context, Java.Lang.Class cls) { m_Class = cls; }

        public string ClassName => m_Class.Name;
    }

    public partial class Intent
    {
    }

    /// <summary>Serves this app's data to other apps by content URI.</summary>
    public abstract class ContentProvider
    {
        /// <summary>Called once when the app's process starts (here: by ContentResolver.InstallProviders).</summary>
        public abstract bool OnCreate();

        public abstract ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
        public string[] Authorities { get; }
        public bool Exported { get; set; }
    }
}

namespace Android.Net
{
    /// <summary>A URI such as content://AUTHORITY/PATH.</summary>
    public class Uri
    {
        readonly System.Uri m_Uri;

        Uri(System.Uri uri) { m_Uri = uri; }

        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));

        public string Scheme => m_Uri.Scheme;
        public string Authority => m_Uri.Authority;
        /// <summary>The decoded path, starting with "/".</summary>
        public string Path => System.Uri.UnescapeDataString(m_Uri.AbsolutePath);

        public override string ToString() => m_Uri.ToString();
    }
}
