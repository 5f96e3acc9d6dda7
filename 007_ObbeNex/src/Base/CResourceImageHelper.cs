/*
 * Turns an embedded image resource into a file under AppData/TempImgIcons and returns that file's
 * full path as a FileImageSource. Each resource name is looked up in a name-to-path map that is
 * read and filled under a lock, so concurrent callers share one extracted copy.
 */
using ObbeNex.AcrIOReplacement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xamarin.Forms;
using static ObbeNex.Foto.CFotoHelper;

namespace ObbeNex.Base
{
    public static class CResourceImageHelper
    {
        static Object lockObject = new Object();
        static Dictionary<String, String> m_Filenames = new Dictionary<string, string>(); // zu dem ResourceName wird der Dateiname festgehalten
        /// <summary>
        /// Null or empty names return null. Only non-empty paths are cached, so an extraction that
        /// yields no path is tried again on the next call. The returned string converts implicitly
        /// to FileImageSource.
        /// </summary>
        public static FileImageSource GetAsFileImageResource(string strResIcon)
        {
            if (String.IsNullOrEmpty(strResIcon))
                return null;
            lock (lockObject)
            {
                String sTempFilename;
                if (!m_Filenames.TryGetValue(strResIcon, out sTempFilename))
                {
                    sTempFilename = CreateFileFromImageResource(strResIcon);
                    if (!String.IsNullOrEmpty(sTempFilename))
                        m_Filenames.Add(strResIcon, sTempFilename);
                }
                return sTempFilename;
            }
        }
        private static string CreateFileFromImageResource(string strResIcon)
        {
            // The resource name is also used as the file name inside TempImgIcons.
            MFFSDirectory Dir =  MFFSFileSystem.Current.AppData.CreateSubdirectory("TempImgIcons");
            MFFSFile TMPImageFilename = Dir.CreateFile(strResIcon);
            Assembly ass = typeof(CTypeHelper).GetTypeInfo().Assembly;
            var ResourceNames = ass.GetManifestResourceNames();
            // The manifest name is "ObbeNex.Images." plus the given name, taken from the
            // assembly that contains CTypeHelper.
            using (var source = ass.GetManifestResourceStream("ObbeNex.Images."+ strResIcon))
            using (Stream output = TMPImageFilename.OpenWrite())
            {
                source.CopyTo(output); // in das Verzeichnis TempImgIcons kopieren
                source.Flush();
                return (TMPImageFilename.FullName);
            }
        }
        /// <summary>
        /// Serves only as the type whose assembly is searched for the embedded images.
        /// </summary>
        class CTypeHelper
        {
            public CTypeHelper()
            {
            }
        }
    }
}
