using System;
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;

namespace ObbeNex.Base
{
    /// <summary>
    /// One entry of a photo documentation as exchanged with the PC: text, the photo and an
    /// optional sound record, both as Base64 with their file type. The list stores each entry as
    /// "SIT"; the properties below feed the list cells.
    /// </summary>
    public class XmlElement_ReSyncVonPC_FotoDoku_SingleItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlSingleText = new XmlElementDataValueString("T");
        public XmlElementDataValueString m_XmlFotoDirektBase64 = new XmlElementDataValueString("F");
        public XmlElementDataValueString m_XmlFotoDirektBase64Type = new XmlElementDataValueString("FT");
        public XmlElementDataValueString m_XmlSoundRecordFileBase64 = new XmlElementDataValueString("S");
        public XmlElementDataValueString m_XmlSoundRecordFileBase64Type = new XmlElementDataValueString("ST");

        public XmlElement_ReSyncVonPC_FotoDoku_SingleItem() : base("")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlSingleText);
            AddXmlElement(m_XmlFotoDirektBase64);
            AddXmlElement(m_XmlFotoDirektBase64Type);
            AddXmlElement(m_XmlSoundRecordFileBase64);
            AddXmlElement(m_XmlSoundRecordFileBase64Type);
        }

        public string m_TextZeile => m_XmlSingleText.Value;
        public bool m_TextZeileIsVisible => !string.IsNullOrEmpty(m_XmlSingleText.Value);
        public string m_ImageBase64 => m_XmlFotoDirektBase64.Value;
        public bool m_ImageCtrlVisible => !string.IsNullOrEmpty(m_XmlFotoDirektBase64.Value);
        public bool m_SoundCtrlVisible => !string.IsNullOrEmpty(m_XmlSoundRecordFileBase64.Value);

        /// <summary>Same text, photo and sound (with their types).</summary>
        public bool IsEqual(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Other)
        {
            return Other != null &&
                m_XmlSingleText.Value == Other.m_XmlSingleText.Value &&
                m_XmlFotoDirektBase64.Value == Other.m_XmlFotoDirektBase64.Value &&
                m_XmlFotoDirektBase64Type.Value == Other.m_XmlFotoDirektBase64Type.Value &&
                m_XmlSoundRecordFileBase64.Value == Other.m_XmlSoundRecordFileBase64.Value &&
                m_XmlSoundRecordFileBase64Type.Value == Other.m_XmlSoundRecordFileBase64Type.Value;
        }

        /// <summary>Bytes held: the decoded size of photo and sound plus the text length.</summary>
        public long CalcSizeDokuItem()
        {
            return (long)m_XmlFotoDirektBase64.Value.Length * 3 / 4 +
                (long)m_XmlSoundRecordFileBase64.Value.Length * 3 / 4 +
                m_XmlSingleText.Value.Length;
        }

        /// <summary>
        /// Writes the sound record to a file in the app's temp folder (named by its type) and tells
        /// the user where it is, so it can be played there.
        /// </summary>
        public async void OnSoundClicked(PageBaseWithProgress Page)
        {
            if (!m_SoundCtrlVisible)
                return;
            string Ext = string.IsNullOrEmpty(m_XmlSoundRecordFileBase64Type.Value) ? "snd" : m_XmlSoundRecordFileBase64Type.Value.TrimStart('.');
            string Text;
            try
            {
                CTempFileHelper.CreateTempFile(Ext, MFFSFileSystem.Current.Temp, out string Name, out MFFSFile File);
                byte[] Data = Convert.FromBase64String(m_XmlSoundRecordFileBase64.Value);
                using (Stream s = File.OpenWrite())
                    s.Write(Data, 0, Data.Length);
                Text = "Tonaufnahme gespeichert:\n" + File.FullName;
            }
            catch (Exception ex)
            {
                Text = "Tonaufnahme konnte nicht gespeichert werden:\n" + ex.Message;
            }
            await Page.DisplayAlert("Tonaufnahme", Text, "OK");
        }
    }
}
