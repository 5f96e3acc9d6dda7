// Stand-in for Mono.Android's Android.Content.Intent: action, MIME type, data URI and extras (here: URIs), as far as
// the app's code hands a file to another app with one (ACTION_SEND with EXTRA_STREAM, ACTION_VIEW with its data).
using System.Collections.Generic;

namespace Android.Content
{
    public partial class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";

        internal readonly Dictionary<string, object> m_Extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }

        public string Action { get; set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent PutExtra(string name, Android.Net.Uri value) { m_Extras[name] = value; return this; }

        /// <summary>A Parcelable extra: here a URI (Android.Net.Uri), or null.</summary>
        public object GetParcelableExtra(string name) => m_Extras.TryGetValue(name, out object v) ? v : null;
    }
}
