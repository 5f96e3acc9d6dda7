// Stand-in for Mono.Android's Android.Content.ContentResolver and the start of an app's content providers. Android
// creates the providers its manifest names when the app's process starts; here the manifest is the [ContentProvider]
// attribute on a class of the app, and the process starts when its first context (activity or service) is made.
// Another app reaches a provider by the authority of its content URI; an unknown authority is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.OS;

namespace Android.Content
{
    public partial class Context
    {
        public Context()
        {
            ContentResolver.InstallProviders(GetType());
        }

        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }

    public partial class ContentResolver
    {
        static readonly Dictionary<string, ContentProvider> m_Providers = new Dictionary<string, ContentProvider>();
        static readonly HashSet<Assembly> m_Installed = new HashSet<Assembly>();

        /// <summary>Creates the providers of the app the context class belongs to (its assembly and those of its bases), once each.</summary>
        internal static void InstallProviders(Type contextType)
        {
            lock (m_Providers)
                for (Type t = contextType; t != null; t = t.BaseType)
                    if (m_Installed.Add(t.Assembly))
                        foreach (Type type in t.Assembly.GetTypes().Where(c => !c.IsAbstract && typeof(ContentProvider).IsAssignableFrom(c)))
                        {
                            var attribute = type.GetCustomAttribute<ContentProviderAttribute>();
                            if (attribute == null)
                                continue;
                            var provider = (ContentProvider)Activator.CreateInstance(type);
                            foreach (string authority in attribute.Authorities)
                                m_Providers[authority] = provider;
                            provider.OnCreate();
                        }
        }

        /// <summary>Opens the URI through the provider of its authority; FileNotFoundException when there is none or it refuses.</summary>
        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode)
        {
            ContentProvider provider;
            lock (m_Providers)
                m_Providers.TryGetValue(uri.Authority, out provider);
            if (provider == null)
                throw new FileNotFoundException("No content provider: " + uri);
            return provider.OpenFile(uri, mode);
        }
    }
}
