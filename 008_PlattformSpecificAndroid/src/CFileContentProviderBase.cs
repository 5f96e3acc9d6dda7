using System.IO;
using Android.Content;
using Android.OS;
using Xamarin.Essentials;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// Hands files of the app's data folder to other apps: content://AUTHORITY/PATH opens the file
    /// PATH below the data folder. The app's provider names its authority (GetAuthority).
    /// </summary>
    public abstract class CFileContentProviderBase : ContentProvider
    {
        public abstract string GetAuthority();

        public override ParcelFileDescriptor OpenFile(global::Android.Net.Uri uri, string mode)
        {
            string Ordner = Path.GetFullPath(FileSystem.AppDataDirectory);
            string Datei = Path.GetFullPath(Path.Combine(Ordner, uri.Path.TrimStart('/')));
            // Only this provider's URIs, and only files inside the data folder.
            if (uri.Authority != GetAuthority() || !Datei.StartsWith(Ordner + Path.DirectorySeparatorChar))
            {
                throw new FileNotFoundException("Keine Datei für " + uri);
            }
            return ParcelFileDescriptor.Open(new Java.IO.File(Datei), ParcelFileDescriptor.ParseMode(mode));
        }
    }
}
