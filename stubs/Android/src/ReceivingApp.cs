// Stand-in for Android's intents that hand a file to another app (ACTION_SEND, ACTION_VIEW with a content URI) and
// for the other app that takes them (a mail app, a viewer, a share target), which cannot be had here. That app opens
// the URI through the content resolver, so the sending app's provider serves it, and tells what it read (Read: the
// intent, the URI, the file's name and size, or why it could not read it).
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public partial class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";

        internal readonly Dictionary<string, object> m_Extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent PutExtra(string name, Android.Net.Uri value) { m_Extras[name] = value; return this; }
    }

    public partial class Context
    {
        /// <summary>Hands the intent to the app that takes it; ActivityNotFoundException when none does.</summary>
        public void StartActivity(Intent intent) => ReceivingApp.Take(this, intent);
    }

    public static class ReceivingApp
    {
        /// <summary>One line for each intent the other app took.</summary>
        public static event Action<string> Read;

        internal static void Take(Context context, Intent intent)
        {
            var uri = intent.Data ?? (intent.m_Extras.TryGetValue(Intent.ExtraStream, out object stream) ? stream as Android.Net.Uri : null);
            if (uri == null || (intent.Action != Intent.ActionSend && intent.Action != Intent.ActionView))
                throw new ActivityNotFoundException("No activity found to handle " + intent.Action);
            string what;
            try
            {
                OS.ParcelFileDescriptor file = context.ContentResolver.OpenFileDescriptor(uri, "r");
                what = $"read {Path.GetFileName(uri.Path)}, {file.StatSize} bytes";
                file.Close();
            }
            catch (FileNotFoundException e)
            {
                what = "could not read it: " + e.Message;
            }
            Read?.Invoke($"other app: {intent.Action} ({intent.Type}) {uri}: {what}");
        }
    }
}
