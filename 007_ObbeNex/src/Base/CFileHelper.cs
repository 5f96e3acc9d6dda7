using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ObbeNex.AcrIOReplacement;

namespace ObbeNex.Base
{
    /// <summary>File name helpers; extensions are handled without the dot.</summary>
    public static class CFileHelper
    {
        /// <summary>The extension without the dot ("doku.xml" gives "xml"); empty if there is none.</summary>
        public static string GetExtension(string Filename)
        {
            return Path.GetExtension(Filename ?? "").TrimStart('.');
        }

        /// <summary>The name with extension, without the folder.</summary>
        public static string GetFilename(string FullPath)
        {
            return Path.GetFileName(FullPath ?? "");
        }

        /// <summary>The name without folder and without the last extension.</summary>
        public static string GetFilenameWithoutExtension(string FullPath)
        {
            return Path.GetFileNameWithoutExtension(FullPath ?? "");
        }

        /// <summary>
        /// Adds to Result every file in Dir whose name equals Filename when upper and lower case are
        /// ignored (a case-sensitive file system may hold several).
        /// </summary>
        public static void GetAllFilesMitGleicherGrossKleinschreibung(MFFSDirectory Dir, string Filename, List<MFFSFile> Result)
        {
            string Name = GetFilename(Filename);
            foreach (MFFSFile f in Dir.GetFiles(null))
                if (string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase))
                    Result.Add(f);
        }

        /// <summary>Reads the whole file as Base64 and gives its extension; false if it cannot be read.</summary>
        public static bool GetFileContentAsBase64(string Filename, out string ContentBase64, out string Extension)
        {
            ContentBase64 = "";
            Extension = GetExtension(Filename);
            try
            {
                ContentBase64 = Convert.ToBase64String(File.ReadAllBytes(Filename));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Size for display with a German decimal comma: "512 Bytes", "1,5 KB", "2,3 MB", "1,1 GB".</summary>
        public static string GetFileSizeText(long Size)
        {
            if (Size < 1024)
                return Size + " Bytes";
            string[] Einheiten = { "KB", "MB", "GB" };
            double v = Size;
            int i = -1;
            do
            {
                v /= 1024.0;
                i++;
            } while (v >= 1024.0 && i < Einheiten.Length - 1);
            return v.ToString("0.#", CultureInfo.InvariantCulture).Replace('.', ',') + " " + Einheiten[i];
        }
    }

    public static class CFileSystem
    {
        /// <summary>Creates the sub-folder if missing and returns it.</summary>
        public static MFFSDirectory CreateSubdirectory(MFFSDirectory Dir, string SubDir)
        {
            return Dir.CreateSubdirectory(SubDir);
        }

        /// <summary>The sub-folder, or null if it does not exist.</summary>
        public static MFFSDirectory GetSubdirectory(MFFSDirectory Dir, string SubDir)
        {
            MFFSDirectory Sub = MFFSFileSystem.GetDirectory(Path.Combine(Dir.FullName, SubDir));
            return Sub.Exists ? Sub : null;
        }
    }
}
