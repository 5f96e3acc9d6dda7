using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Xamarin.Essentials;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// Hands files of the app's data folder to other apps: content://AUTHORITY/PATH opens the file
    /// PATH below the data folder. The app's provider names its authority (GetAuthority); Android creates
    /// it when the app starts, and the app's own code makes its URIs with GetUriForFile.
    /// </summary>
    public abstract class CFileContentProviderBase : ContentProvider
    {
        private static CFileContentProviderBase m_Current;

        public abstract string GetAuthority();

        public override bool OnCreate()
        {
            m_Current = this;
            return true;
        }

        /// <summary>The URI another app opens the file by; null for a file outside the data folder or without a provider.</summary>
        public static global::Android.Net.Uri GetUriForFile(string FullFilename)
        {
            string Relativ = RelativZumDatenordner(Path.GetFullPath(FullFilename));
            if (m_Current == null || Relativ == null)
            {
                return null;
            }
            return global::Android.Net.Uri.Parse("content://" + m_Current.GetAuthority() + "/" + string.Join("/", Relativ.Split(Path.DirectorySeparatorChar).Select(System.Uri.EscapeDataString)));
        }

        /// <summary>The path below the data folder; null for a path outside it.</summary>
        private static string RelativZumDatenordner(string Datei)
        {
            string Ordner = Path.GetFullPath(FileSystem.AppDataDirectory) + Path.DirectorySeparatorChar;
            return Datei.StartsWith(Ordner) ? Datei.Substring(Ordner.Length) : null;
        }

        public override ParcelFileDescriptor OpenFile(global::Android.Net.Uri uri, string mode)
        {
            string Datei = Path.GetFullPath(Path.Combine(FileSystem.AppDataDirectory, uri.Path.TrimStart('/')));
            // Only this provider's URIs, and only files inside the data folder.
            if (uri.Authority != GetAuthority() || RelativZumDatenordner(Datei) == null)
            {
                throw new FileNotFoundException("Keine Datei für " + uri);
            }
            return ParcelFileDescriptor.Open(new Java.IO.File(Datei), ParcelFileDescriptor.ParseMode(mode));
        }
    }
}
