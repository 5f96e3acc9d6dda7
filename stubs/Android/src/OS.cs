// Stand-in for Mono.Android's Android.OS.ParcelFileDescriptor and Java.IO.File: an open file handed from a
// content provider to another app; here a .NET file stream opened in the Android mode asked for.
using System.IO;

namespace Android.OS
{
    [System.Flags]
    public enum ParcelFileMode
    {
        ReadOnly = 0x00000000,
        WriteOnly = 0x20000000,
        ReadWrite = 0x30000000,
        Create = 0x08000000,
        Truncate = 0x04000000,
        Append = 0x02000000,
    }

    public class ParcelFileDescriptor
    {
        readonly FileStream m_Stream;

        ParcelFileDescriptor(FileStream stream) { m_Stream = stream; }

        /// <summary>Android's mode strings: "r", "w"/"wt", "wa", "rw", "rwt".</summary>
        public static ParcelFileMode ParseMode(string mode) => mode switch
        {
            "r" => ParcelFileMode.ReadOnly,
            "w" or "wt" => ParcelFileMode.WriteOnly | ParcelFileMode.Create | ParcelFileMode.Truncate,
            "wa" => ParcelFileMode.WriteOnly | ParcelFileMode.Create | ParcelFileMode.Append,
            "rw" => ParcelFileMode.ReadWrite | ParcelFileMode.Create,
            "rwt" => ParcelFileMode.ReadWrite | ParcelFileMode.Create | ParcelFileMode.Truncate,
            _ => throw new System.ArgumentException("Bad mode: " + mode)
        };

        /// <summary>Opens the file; a missing file that is not to be created gives FileNotFoundException.</summary>
        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            bool write = (mode & ParcelFileMode.WriteOnly) != 0;
            FileMode how = !mode.HasFlag(ParcelFileMode.Create) ? FileMode.Open
                : mode.HasFlag(ParcelFileMode.Truncate) ? FileMode.Create
                : mode.HasFlag(ParcelFileMode.Append) ? FileMode.Append : FileMode.OpenOrCreate;
            FileAccess access = !write ? FileAccess.Read : mode.HasFlag(ParcelFileMode.ReadWrite) && how != FileMode.Append ? FileAccess.ReadWrite : FileAccess.Write;
            return new ParcelFileDescriptor(new FileStream(file.Path, how, access, FileShare.Read));
        }

        /// <summary>The size of the opened file in bytes.</summary>
        public long StatSize => m_Stream.Length;

        public void Close() => m_Stream.Dispose();
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { Path = path; }
        public string Path { get; }
    }
}
