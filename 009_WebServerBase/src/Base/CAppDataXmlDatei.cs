/*
 * Persists a named settings document as "Name.xml" in the app data folder. Load and Save each
 * build an XmlElementRoot named Name that holds the given elements. Load then reads the file into
 * that root, and Save writes the root out. Both run under one shared lock.
 */
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace WebServerBase.Base
{
    /// <summary>
    /// Reads and writes a small settings document "{Name}.xml" in the app data folder.
    /// </summary>
    internal static class CAppDataXmlDatei
    {
        /// <summary>
        /// Load and Save share this lock, so no read overlaps a write, whichever file name each
        /// call uses.
        /// </summary>
        static readonly object m_Lock = new object();

        static MFFSFile GetFile(string Name)
        {
            return MFFSFileSystem.Current.AppData.CreateFile(Name + ".xml");
        }

        /// <summary>A missing file leaves the elements unchanged and counts as success.</summary>
        internal static CSuccessResult Load(string Name, params XmlElementDataBase[] Elemente)
        {
            lock (m_Lock)
            {
                MFFSFile File = GetFile(Name);
                if (!File.Exists)
                    return CSuccessResult.OK();
                // Save builds the root from the same Name, so a Load with the same Name sees the
                // layout that Save wrote.
                XmlElementRoot Root = new XmlElementRoot(Name);
                foreach (var e in Elemente)
                    Root.AddXmlElement(e);
                using (Stream s = File.OpenRead())
                    return Root.ReadFrom(s);
            }
        }

        internal static CSuccessResult Save(string Name, params XmlElementDataBase[] Elemente)
        {
            lock (m_Lock)
            {
                XmlElementRoot Root = new XmlElementRoot(Name);
                foreach (var e in Elemente)
                    Root.AddXmlElement(e);
                using (Stream s = GetFile(Name).OpenWrite())
                    return Root.WriteTo(s);
            }
        }
    }
}
