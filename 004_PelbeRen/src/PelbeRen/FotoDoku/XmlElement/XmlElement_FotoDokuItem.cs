/*
 * Stores one photo documentation as the XML element "FD" (a random ID, a timestamp, a numeric sync
 * status, the last error text, the target and a list of parts) and derives from these the texts
 * and flags a list row binds to. XmlElementDataValueUInt keeps the status as invariant-culture
 * text, and Status casts it to T_StatusSync, so every row flag follows from that one stored
 * number. Identity is the ID alone: IsEqual compares IDs, while FindIndex looks up a part by the
 * part's own content comparison.
 */
using System;
using System.Globalization;
using ObbeNex.XMLHelper;
using PelbeRen.FotoDoku.XmlElement.Enums;

namespace PelbeRen.FotoDoku.XmlElement
{
    /// <summary>A whole number stored as text (the sync status).</summary>
    public class XmlElementDataValueUInt : XmlElementDataValueBase<uint>
    {
        public XmlElementDataValueUInt(string _Name, uint _Default = 0) : base(_Name, _Default) { }

        protected override string ToXmlText() { return Value.ToString(CultureInfo.InvariantCulture); }
        /// <summary>
        /// Surrounding blanks are dropped before parsing, so " 2 " reads as 2; text such as "-1" or
        /// "abc" makes TryParse return false and leaves Value at 0.
        /// </summary>
        protected override bool FromXmlText(string Text) { return uint.TryParse(Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out Value); }
    }

    /// <summary>
    /// One photo documentation: its target, its parts (texts, photos, sound recordings), when it was
    /// saved last and whether it was uploaded (T_StatusSync, with the error of the last try).
    /// </summary>
    public class XmlElement_FotoDokuItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlID = new XmlElementDataValueString("ID");
        public XmlElementDataValueZeitstempel m_XmlDate = new XmlElementDataValueZeitstempel("D");
        public XmlElementDataValueUInt m_XmlStatusSync = new XmlElementDataValueUInt("S");
        public XmlElementDataValueString m_XmlSyncFehlermeldung = new XmlElementDataValueString("E");
        public XmlElement_ZielInfo m_XmlZielInfo = new XmlElement_ZielInfo();
        public XmlElementValueList_ComplexData<XmlElement_FotoDoku_SingleItem> m_XmlSingleItemArray = new XmlElementValueList_ComplexData<XmlElement_FotoDoku_SingleItem>("SIL", "SI");

        public XmlElement_FotoDokuItem() : base("FD")
        {
            // Format "N" gives 32 hex digits without hyphens, so each new item gets its own ID at
            // construction.
            m_XmlID.Value = Guid.NewGuid().ToString("N");
        }

        /// <summary>A working copy of Other (same ID, so it replaces Other when saved).</summary>
        public XmlElement_FotoDokuItem(XmlElement_FotoDokuItem Other) : this()
        {
            // this() runs first, so every field exists with its default before Other's values are
            // copied in.
            CopyFromViaXml(Other);
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlID);
            AddXmlElement(m_XmlDate);
            AddXmlElement(m_XmlStatusSync);
            AddXmlElement(m_XmlSyncFehlermeldung);
            AddXmlElement(m_XmlZielInfo);
            AddXmlElement(m_XmlSingleItemArray);
        }

        public bool IsEqual(XmlElement_FotoDokuItem Other)
        {
            // Only the ID counts, so an edited copy with the same ID is equal to the stored item;
            // null gives false.
            return Other != null && m_XmlID.Value == Other.m_XmlID.Value;
        }

        /// <summary>
        /// Returns the index of the first part equal by text, photo path and sound path, or -1 when
        /// none matches.
        /// </summary>
        public int FindIndex(XmlElement_FotoDoku_SingleItem Item)
        {
            var List = m_XmlSingleItemArray.GetList();
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].IsEqual(Item))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// A stored number outside the enum still casts; a value such as 7 matches no comparison
        /// below, so the row shows no status icon and no error line.
        /// </summary>
        T_StatusSync Status => (T_StatusSync)m_XmlStatusSync.Value;

        public bool m_IsStatusSyncOk => Status == T_StatusSync.SyncOk;

        // Lines and icons of the list (DataTemplate_FotoDoku)
        public string m_ZeileDatum => m_XmlDate.GetZeitstempelAlsText();
        /// <summary>
        /// When the target has no name, ZielInfo.GetText gives "nicht zugeordnet", so the line
        /// reads "für nicht zugeordnet".
        /// </summary>
        public string m_ZeileFuer => "für " + m_XmlZielInfo.GetText();
        public string m_ZeileFehler => m_XmlSyncFehlermeldung.Value;
        /// <summary>
        /// The error line needs both the error status (2) and a non-empty message; an error without
        /// text shows only the cancel icon.
        /// </summary>
        public bool m_ZeileFehlerIsVisible => Status == T_StatusSync.SyncError && !string.IsNullOrEmpty(m_XmlSyncFehlermeldung.Value);
        public bool m_IsIconCancelVisible => Status == T_StatusSync.SyncError;
        public bool m_IsIconOKVisible => Status == T_StatusSync.SyncOk;
        /// <summary>
        /// Both "not yet synchronised" (0) and "being synchronised" (3) show the refresh icon.
        /// </summary>
        public bool m_IsIconAktualisierenVisible => Status == T_StatusSync.Unsynchronisiert || Status == T_StatusSync.WirdSynchronisiert;
    }
}
