/*
 * Stores a file location as a relative path plus an integer root type, both held in XML value
 * elements so they are written with a parent element. Type 0 means the stored path is absolute;
 * types 1 to 4 map to AppData, Public, Temp and a LocalCache folder beside AppData, which are
 * resolved lazily into one shared dictionary. InitFromFullPath searches those roots for the file
 * and keeps the first relative match. GetFullname reverses this by joining the root with the
 * stored path, and returns the stored path unchanged when its type has no root.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.XMLHelper;
using System;
using System.Collections.Generic;
using System.Text;

namespace ObbeNex.Base
{
    public class CRelPath
    {
        const int RelPath_GlobalDir = 0;
        const int RelPath_FileSystem_AppData = 1;
        const int RelPath_FileSystem_Public = 2;
        const int RelPath_FileSystem_Temp = 3;
        const int RelPath_FileSystem_Cache = 4;
        private XmlElementDataValueString m_RelPath;
        private XmlElementDataValueInteger m_RelPathTyp;

        static private Dictionary<int, MFFSDirectory> _DirDict;
        /// <summary>
        /// Built on first access and shared by all instances. The cache root is added only if that
        /// folder exists, and any failure while probing it is ignored, which leaves the other three
        /// roots in place. Type 0 never gets an entry.
        /// </summary>
        static Dictionary<int, MFFSDirectory> m_DirDict
        {
            get
            {
                if (_DirDict == null)
                {
                    _DirDict = new Dictionary<int, MFFSDirectory>();
                    _DirDict[RelPath_FileSystem_AppData] = MFFSFileSystem.Current.AppData;
                    _DirDict[RelPath_FileSystem_Public] = MFFSFileSystem.Current.Public;
                    _DirDict[RelPath_FileSystem_Temp] = MFFSFileSystem.Current.Temp;
                    try
                    {
                        String sLocalCache = MFFSFileSystem.Current.AppData.Parent.FullName;
                        CPathHelper.AnhaengenDirEnde(ref sLocalCache);
                        sLocalCache += "LocalCache";
                        MFFSDirectory CacheDir = MFFSFileSystem.GetDirectory(sLocalCache);
                        if (CacheDir.Exists)
                            _DirDict[RelPath_FileSystem_Cache] = CacheDir;
                    }
                    catch (Exception)
                    {

                    }
                }
                return _DirDict;
            }
        }
        public CRelPath(string _XmlNameRelPath, string _XmlNameRelPathTyp)
        {
            m_RelPath = new XmlElementDataValueString(_XmlNameRelPath);
            // New instances default to type 0, the absolute-path case.
            m_RelPathTyp = new XmlElementDataValueInteger(_XmlNameRelPathTyp, RelPath_GlobalDir);
        }
        public void AddXmlElement(XmlElementComplexData Parent, bool bSave, int Version)
        {
            Parent.AddXmlElement(m_RelPath);
            Parent.AddXmlElement(m_RelPathTyp);
        }

        public void CopyFrom(CRelPath Other)
        {
            if (this == Other)
                return;
            // Copying from null resets this instance to an empty absolute path.
            if (Other == null)
            {
                m_RelPath.Value = "";
                m_RelPathTyp.Value = RelPath_GlobalDir;
            }
            else
            {
                m_RelPath.Value = Other.m_RelPath.Value;
                m_RelPathTyp.Value = Other.m_RelPathTyp.Value;
            }
        }

        public bool Match(string Suchbegriff)
        {
            if (CCommon.Contains(m_RelPath.Value, Suchbegriff))
                return true;
            return false;
        }

        static public String ConvertRelSubDirInAppDataPathToFullPath(MFFSDirectory BaseDir, String RelPath)
        {
            // Null or blank relative paths are returned as given, without the root prefix.
            if (String.IsNullOrWhiteSpace(RelPath))
                return RelPath;
            string FullPath = BaseDir.FullName;
            CPathHelper.AnhaengenDirEnde(ref FullPath);
            FullPath += RelPath;

            return FullPath;
        }

        /// <summary>
        /// Walks up from the file's directory, prepending each directory name to SubDir, until
        /// BaseDir plus SubDir plus the file name names an existing file. Example: BaseDir /a and
        /// file /a/b/c/f.txt probe /a/f.txt, then /a/c/f.txt, then /a/b/c/f.txt, which exists and
        /// yields "b/c/f.txt". If a directory on the way does not exist, the result is null.
        /// </summary>
        static string ConvertToRelSubDirInAppDataPath_H(MFFSDirectory BaseDir, String SubDir, MFFSDirectory Dir, MFFSFile File)
        {
            StringBuilder FullPath = new StringBuilder(BaseDir.FullName);

            CPathHelper.AnhaengenDirEnde(FullPath);
            if (!String.IsNullOrWhiteSpace(SubDir))
                CPathHelper.AnhaengenDirEnde(ref SubDir);
            FullPath.Append(SubDir);

            FullPath.Append(File.Name);
            MFFSFile TestFile = MFFSFileSystem.GetFile(FullPath.ToString());
            if (TestFile.Exists)
                return SubDir + File.Name;

            if (!Dir.Exists)
                return null;

            string SubDir1 = Dir.Name;
            CPathHelper.AnhaengenDirEnde(ref SubDir1);
            SubDir1 += SubDir;
            return ConvertToRelSubDirInAppDataPath_H(BaseDir, SubDir1, Dir.Parent, File);
        }
        /// <summary>
        /// Any exception during the walk yields null, which the caller treats as no match for this
        /// root.
        /// </summary>
        static string ConvertToRelSubDirInAppDataPath_H(MFFSDirectory BaseDir, MFFSFile File)
        {
            try
            {
                return ConvertToRelSubDirInAppDataPath_H(BaseDir, "", File.Directory, File);
            }
            catch (Exception)
            {

            }
            return null;
        }

        public void InitFromFullPath(string FullPath)
        {
            MFFSDirectory AppDataDir = MFFSFileSystem.Current.AppData;
            string sAppDataDir = AppDataDir.FullName;
            MFFSFile File = MFFSFileSystem.GetFile(FullPath);
            // Roots are tried in dictionary enumeration order, and the first non-blank relative
            // path wins.
            foreach (KeyValuePair<int, MFFSDirectory> Entry in m_DirDict)
            {
                String RelPath = ConvertToRelSubDirInAppDataPath_H(Entry.Value, File);
                if (!String.IsNullOrWhiteSpace(RelPath))
                {
                    m_RelPath.Value = RelPath;
                    m_RelPathTyp.Value = Entry.Key;
                    return;
                }
            }
            // When no root matches, a long toast is shown and the full path is kept as an absolute
            // entry.
            PlattformSpecific.NotificationImpl.CNotificator.DoShowToast("Interner Fehler: " + FullPath + " startet nicht mit einem der möglichen App-Dir", PlattformSpecific.NotificationImpl.ToastNotificatorDuration.Long);
            m_RelPath.Value = FullPath;
            m_RelPathTyp.Value = RelPath_GlobalDir;
        }

        public string GetFullname()
        {
            MFFSDirectory Dir;
            // TryGetValue leaves Dir null for type 0 or for a root that is missing, which selects
            // the absolute branch.
            m_DirDict.TryGetValue(m_RelPathTyp.Value, out Dir);
            if (Dir != null)
                return ConvertRelSubDirInAppDataPathToFullPath(Dir, m_RelPath.Value);
            else
                return m_RelPath.Value;
        }

        public string GetRelName()
        {
            return m_RelPath.Value;
        }

        /// <summary>
        /// The type is set first, so an unknown type is still recorded while the old path is kept;
        /// otherwise SubDir is created under the root and "SubDir/Filename" is stored.
        /// </summary>
        private void InitRelPat(string SubDir, string Filename, int Type)
        {
            m_RelPathTyp.Value = Type;
            MFFSDirectory Dir;
            if (!m_DirDict.TryGetValue(Type, out Dir))
                return;
            Dir.CreateSubdirectory(SubDir);
            String RelSubDir = SubDir;
            CPathHelper.AnhaengenDirEnde(ref RelSubDir);
            m_RelPath.Value = RelSubDir + Filename;
        }

        public void InitRelPath_AppData(string SubDir, string Filename)
        {
            InitRelPat(SubDir, Filename, RelPath_FileSystem_AppData);
        }
        public bool IsEqual(CRelPath Other)
        {
            if (this == Other)
                return true;
            // Compares the path, then the type; Other is dereferenced, so it must not be null.
            if (CCompare.Compare(m_RelPath, Other.m_RelPath) != 0) return false;
            if (CCompare.Compare(m_RelPathTyp, Other.m_RelPathTyp) != 0) return false;
            return true;
        }

        /// <summary>
        /// Stores the name as an absolute path and skips the root search.
        /// </summary>
        public void InitFromFullGlobalPath(string GlobalFilename)
        {
            m_RelPath.Value = GlobalFilename;
            m_RelPathTyp.Value = RelPath_GlobalDir;
        }
    }
}
