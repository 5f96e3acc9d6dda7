// Stand-in for the other app on the phone that takes a file from this app (a mail app, a viewer, a share target),
// which cannot be had here. For a send or view intent with a content URI it opens the URI through the content
// resolver, so the sending app's provider serves it, and tells what it read (Read: the intent, the URI, the file's
// name and size, or why it could not read it).
using System;
using System.IO;

namespace Android.Content
{
    public static class ReceivingApp
    {
        /// <summary>One line for each intent the other app took.</summary>
        public static event Action<string> Read;

        /// <summary>Takes a send or view intent with a content URI; false for any other intent.</summary>
        internal static bool Take(Context context, Intent intent)
        {
            var uri = intent.Data ?? intent.GetParcelableExtra(Intent.ExtraStream) as Android.Net.Uri;
            if (uri == null || uri.Scheme != "content" || (intent.Action != Intent.ActionSend && intent.Action != Intent.ActionView))
                return false;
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
            return true;
        }
    }
}
