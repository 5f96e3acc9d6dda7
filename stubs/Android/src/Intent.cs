// Stand-in for Mono.Android's Android.Content.Intent: action, target package or class, MIME type, data URI and extras, with
// Android's "intent:" URI form (ToUri / ParseUri), in which FormsHost prints an intent sent to another app and reads
// one to start an app with. Parcelable extras are URIs only here; they travel as their text. Also the manifest's
// [IntentFilter], which only describes the activity here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
    }

    public enum IntentUriType
    {
        Scheme = 1,
    }

    public partial class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        internal readonly Dictionary<string, object> m_Extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        /// <summary>An explicit intent for a class of this app (activity or receiver).</summary>
        public Intent(Context context, Type type) { Component = new ComponentName(context, Java.Lang.Class.FromType(type)); }

        public string Action { get; set; }
        public string Package { get; private set; }
        public string Type { get; private set; }
        public ComponentName Component { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        /// <summary>The flags change nothing on this device (one task for all).</summary>
        public Intent AddFlags(ActivityFlags flags) { return this; }
        public Intent PutExtra(string name, string value) { m_Extras[name] = value; return this; }
        public Intent PutExtra(string name, Android.Net.Uri value) { m_Extras[name] = value; return this; }

        /// <summary>Copies all extras of src.</summary>
        public Intent PutExtras(Intent src)
        {
            foreach (var e in src.m_Extras)
                m_Extras[e.Key] = e.Value;
            return this;
        }

        public string GetStringExtra(string name) => m_Extras.TryGetValue(name, out object v) ? v as string : null;

        /// <summary>A Parcelable extra: here a URI (Android.Net.Uri; one read from an intent: URI comes as text), or null.</summary>
        public object GetParcelableExtra(string name) => m_Extras.TryGetValue(name, out object v) ? v as Android.Net.Uri ?? Android.Net.Uri.Parse((string)v) : null;

        /// <summary>"intent:#Intent;action=...;package=...;type=...;S.name=value;end" (values URI-encoded).</summary>
        public string ToUri(IntentUriType flags)
        {
            var b = new StringBuilder("intent:#Intent;");
            void Teil(string key, string value)
            {
                if (value != null)
                    b.Append(key).Append('=').Append(System.Uri.EscapeDataString(value)).Append(';');
            }
            Teil("action", Action);
            Teil("package", Package);
            Teil("type", Type);
            foreach (var e in m_Extras.OrderBy(e => e.Key, StringComparer.Ordinal))
                Teil("S." + e.Key, e.Value.ToString());
            return b.Append("end").ToString();
        }

        /// <summary>Reads the form ToUri writes.</summary>
        public static Intent ParseUri(string uri, IntentUriType flags)
        {
            const string Kopf = "intent:#Intent;";
            if (uri == null || !uri.StartsWith(Kopf) || !uri.EndsWith(";end"))
                throw new UriFormatException("Not an intent: URI: " + uri);
            var intent = new Intent();
            foreach (string teil in uri.Substring(Kopf.Length, uri.Length - Kopf.Length - 4).Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = teil.IndexOf('=');
                string key = i < 0 ? teil : teil.Substring(0, i), value = i < 0 ? "" : System.Uri.UnescapeDataString(teil.Substring(i + 1));
                if (key == "action") intent.Action = value;
                else if (key == "package") intent.Package = value;
                else if (key == "type") intent.Type = value;
                else if (key.StartsWith("S.")) intent.m_Extras[key.Substring(2)] = value;
            }
            return intent;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataMimeType { get; set; }
    }
}
