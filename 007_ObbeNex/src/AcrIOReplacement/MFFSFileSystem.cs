using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ObbeNex.AcrIOReplacement
{
    /// <summary>
    /// The app's storage folders on the real file system. AppData is the app's private folder:
    /// the platform's FileSystem.AppDataDirectory unless a host or test sets it. Public and Temp
    /// are its sub-folders "Public" and "Temp".
    /// </summary>
    public class MFFSFileSystem
    {
        public static readonly MFFSFileSystem Current = new MFFSFileSystem();

        MFFSDirectory m_AppData;

        public MFFSDirectory AppData
        {
            get { return m_AppData = m_AppData ?? CreateDir(Xamarin.Essentials.FileSystem.AppDataDirectory); }
            set { m_AppData = CreateDir(value.FullName); }
        }

        public MFFSDirectory Public => AppData.CreateSubdirectory("Public");

        public MFFSDirectory Temp => AppData.CreateSubdirectory("Temp");

        static MFFSDirectory CreateDir(string Path)
        {
            Directory.CreateDirectory(Path);
            return new MFFSDirectory(Path);
        }

        public static MFFSFile GetFile(string FullPath)
        {
            return new MFFSFile(FullPath);
        }

        public static MFFSDirectory GetDirectory(string FullPath)
        {
            return new MFFSDirectory(FullPath);
        }
    }

    /// <summary>A folder by its full path; it need not exist.</summary>
    public class MFFSDirectory
    {
        readonly DirectoryInfo m_Info;

        public MFFSDirectory(string FullPath)
        {
            m_Info = new DirectoryInfo(FullPath);
        }

        public string FullName => Path.TrimEndingDirectorySeparator(m_Info.FullName);
        public string Name => m_Info.Name;
        public bool Exists { get { m_Info.Refresh(); return m_Info.Exists; } }
        public DateTime LastWriteTime { get { m_Info.Refresh(); return m_Info.LastWriteTime; } }

        /// <summary>Null for the root of a drive.</summary>
        public MFFSDirectory Parent => m_Info.Parent == null ? null : new MFFSDirectory(m_Info.Parent.FullName);

        /// <summary>A handle for a file in this folder (a full path is taken as is); nothing is written.</summary>
        public MFFSFile CreateFile(string Name)
        {
            return new MFFSFile(Path.Combine(FullName, Name));
        }

        public MFFSFile GetFile(string Name)
        {
            return CreateFile(Name);
        }

        public bool FileExists(string Name)
        {
            return File.Exists(Path.Combine(FullName, Name));
        }

        /// <summary>Creates the sub-folder (and this folder) if missing.</summary>
        public MFFSDirectory CreateSubdirectory(string SubDir)
        {
            string p = Path.Combine(FullName, SubDir);
            Directory.CreateDirectory(p);
            return new MFFSDirectory(p);
        }

        /// <summary>Files matching a pattern such as "*.xml" (null: all); none if the folder is missing.</summary>
        public IEnumerable<MFFSFile> GetFiles(string Pattern)
        {
            if (!Exists)
                return new List<MFFSFile>();
            return Directory.GetFiles(FullName, string.IsNullOrEmpty(Pattern) ? "*" : Pattern)
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Select(f => new MFFSFile(f)).ToList();
        }

        public IEnumerable<MFFSDirectory> GetDirectories(string Pattern)
        {
            if (!Exists)
                return new List<MFFSDirectory>();
            return Directory.GetDirectories(FullName, string.IsNullOrEmpty(Pattern) ? "*" : Pattern)
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).Select(d => new MFFSDirectory(d)).ToList();
        }

        public IEnumerable<MFFSFile> Files => GetFiles(null);
    }

    /// <summary>A file by its full path; it need not exist.</summary>
    public class MFFSFile
    {
        readonly FileInfo m_Info;

        public MFFSFile(string FullPath)
        {
            m_Info = new FileInfo(FullPath);
        }

        public string FullName => m_Info.FullName;
        public string Name => m_Info.Name;
        public MFFSDirectory Directory => new MFFSDirectory(m_Info.DirectoryName);
        public bool Exists { get { m_Info.Refresh(); return m_Info.Exists; } }
        public long Length { get { m_Info.Refresh(); return m_Info.Length; } }
        public DateTime LastWriteTime { get { m_Info.Refresh(); return m_Info.LastWriteTime; } }

        public Stream OpenRead()
        {
            return m_Info.OpenRead();
        }

        /// <summary>Creates the file (and its folder) or empties an existing one.</summary>
        public Stream OpenWrite()
        {
            System.IO.Directory.CreateDirectory(m_Info.DirectoryName);
            return new FileStream(FullName, FileMode.Create, FileAccess.Write);
        }

        public void DeleteIfExists()
        {
            if (Exists)
                m_Info.Delete();
        }

        /// <summary>Moves the file, replacing a file already at the destination.</summary>
        public void MoveTo(string DestFullName)
        {
            File.Move(FullName, DestFullName, true);
        }
    }
}
