/*
 * Holds one part of a photo documentation, with optional text, photo path, sound path and
 * markings, and works out from these what a row shows and how large the part is. A photo or sound
 * counts as present when its relative name is non-empty; only then is a full name built, so the
 * file name properties are null otherwise. The visibility flags pair presence with a file-system
 * check, so a referenced but missing file shows a load-error label instead of the control.
 * DeleteFiles and CalcSizeDokuItem use the same paths.
 */
using System.Collections.Generic;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace PelbeRen.FotoDoku.XmlElement
{
    /// <summary>
    /// One part of a photo documentation: a text, a photo (with caption text and markings) or a
    /// sound recording. Photo and sound stay files in AppData; the part keeps their relative paths.
    /// </summary>
    public class XmlElement_FotoDoku_SingleItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlSingleText = new XmlElementDataValueString("T");
        public CRelPath m_XmlRelAppDataFotoLink = new CRelPath("F", "FT");
        public CRelPath m_XmlRelAppDataSoundRecordFile = new CRelPath("S", "ST");
        public CXmlElementDrawingObjectPathList m_XmlMarkierungen = new CXmlElementDrawingObjectPathList("M", "P", true);

        public XmlElement_FotoDoku_SingleItem() : base("SI")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlSingleText);
            // Unlike the plain values, the CRelPath fields add themselves and are handed the save
            // flag and version.
            m_XmlRelAppDataFotoLink.AddXmlElement(this, bSave, Version);
            m_XmlRelAppDataSoundRecordFile.AddXmlElement(this, bSave, Version);
            AddXmlElement(m_XmlMarkierungen);
        }

        /// <summary>
        /// Presence comes from the stored relative name only; the file may still be missing on the
        /// device.
        /// </summary>
        public bool HasFoto => !string.IsNullOrEmpty(m_XmlRelAppDataFotoLink.GetRelName());
        public bool HasSoundRecord => !string.IsNullOrEmpty(m_XmlRelAppDataSoundRecordFile.GetRelName());

        public string m_ImageFilename => HasFoto ? m_XmlRelAppDataFotoLink.GetFullname() : null;
        public string m_SoundFilename => HasSoundRecord ? m_XmlRelAppDataSoundRecordFile.GetFullname() : null;
        public List<CDrawingObjectPath> m_Markierungen => m_XmlMarkierungen.GetList();

        public string m_TextZeile => m_XmlSingleText.Value;
        public bool m_TextZeileIsVisible => !string.IsNullOrEmpty(m_XmlSingleText.Value);

        static bool FileExists(string Filename)
        {
            // A null name gives false without touching the file system, which covers parts without
            // a photo or sound, whose full names are null.
            return Filename != null && MFFSFileSystem.GetFile(Filename).Exists;
        }

        /// <summary>
        /// With a photo, exactly one of the image control and the load-error label is visible;
        /// without one, both stay hidden.
        /// </summary>
        public bool m_ImageCtrlVisible => HasFoto && FileExists(m_ImageFilename);
        public bool m_IsLabelImageLadenFehlerVisible => HasFoto && !FileExists(m_ImageFilename);
        public bool m_SoundCtrlVisible => HasSoundRecord && FileExists(m_SoundFilename);
        public bool m_IsLabelSoundLadenFehlerVisible => HasSoundRecord && !FileExists(m_SoundFilename);

        /// <summary>Deletes the photo and sound files of this part.</summary>
        public void DeleteFiles()
        {
            // The guards keep GetFile from being called with the null names of absent files.
            if (HasFoto)
                MFFSFileSystem.GetFile(m_ImageFilename).DeleteIfExists();
            if (HasSoundRecord)
                MFFSFileSystem.GetFile(m_SoundFilename).DeleteIfExists();
        }

        /// <summary>Bytes of the files plus the characters of the text.</summary>
        public long CalcSizeDokuItem()
        {
            // Text counts as characters, not bytes: a 3-character text plus a 120000-byte photo
            // and no sound gives 120003; a null text counts 0.
            long Size = (m_XmlSingleText.Value ?? "").Length;
            if (FileExists(m_ImageFilename))
                Size += MFFSFileSystem.GetFile(m_ImageFilename).Length;
            if (FileExists(m_SoundFilename))
                Size += MFFSFileSystem.GetFile(m_SoundFilename).Length;
            return Size;
        }

        /// <summary>
        /// Markings are not compared, so two parts with the same text and paths but different
        /// markings count as equal.
        /// </summary>
        public bool IsEqual(XmlElement_FotoDoku_SingleItem Other)
        {
            return Other != null && m_XmlSingleText.Value == Other.m_XmlSingleText.Value
                && m_XmlRelAppDataFotoLink.IsEqual(Other.m_XmlRelAppDataFotoLink)
                && m_XmlRelAppDataSoundRecordFile.IsEqual(Other.m_XmlRelAppDataSoundRecordFile);
        }
    }
}
