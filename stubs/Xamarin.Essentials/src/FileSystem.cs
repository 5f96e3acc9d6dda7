// Stand-in for Xamarin.Essentials FileSystem (the served package throws on this machine).
// The app's private data folder: set by the host (FileSystem.SetAppDataDirectory, from its --appdata DIR),
// else the environment variable ESSENTIALS_APPDATA, else the folder "appdata" under the current directory.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public const string EnvVariable = "ESSENTIALS_APPDATA";
        static string m_AppData;

        public static void SetAppDataDirectory(string directory) => m_AppData = Path.GetFullPath(directory);

        public static string AppDataDirectory
        {
            get
            {
                string dir = m_AppData ?? Environment.GetEnvironmentVariable(EnvVariable) ?? Path.Combine(Directory.GetCurrentDirectory(), "appdata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
