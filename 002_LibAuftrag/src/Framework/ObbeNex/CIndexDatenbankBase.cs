/*
 * Keeps an index of the documents in one folder. Each entry holds the file name and UTC write
 * time, followed by the fields a subclass adds through UpdateComponentsForLoadOrSave_IndexDBItem
 * and fills from an opened document in InitIndexEintragFrom. InitDatenbankNow has to run before
 * FindItem and FindNotSyncItem can find anything. It loads the index file, checks each document
 * file against its entry, reopens only new or changed files, and saves the index only when
 * something differs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using ObbeNex.AcrIOReplacement;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;

namespace ObbeNex.Base
{
    /// <summary>
    /// One entry of an index database: the document file's name and its write time when the entry
    /// was made, plus the summary fields of the subclass.
    /// </summary>
    public abstract class CIndexDatenbankItemBase : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlDateiname = new XmlElementDataValueString("DN");
        /// <summary>
        /// Stored in UTC and compared with the file's write time to tell whether the entry is still
        /// current.
        /// </summary>
        public XmlElementDataValueZeitstempel m_XmlDateiZeitstempel = new XmlElementDataValueZeitstempel("DZ");

        protected CIndexDatenbankItemBase() : base("IE")
        {
        }

        protected abstract void UpdateComponentsForLoadOrSave_IndexDBItem(bool bSave, int Version);

        /// <summary>
        /// Sealed so the name and the timestamp always come before the subclass's fields, in the
        /// same order for reading and writing.
        /// </summary>
        protected sealed override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlDateiname);
            AddXmlElement(m_XmlDateiZeitstempel);
            UpdateComponentsForLoadOrSave_IndexDBItem(bSave, Version);
        }
    }

    /// <summary>
    /// An index of the documents in T_Doc's folder, kept in the file "&lt;doc type&gt;.index" in
    /// that folder, so lists can show a document's summary without loading it. InitDatenbankNow
    /// reads the index and brings it up to date: an entry is made anew for every document written
    /// after its entry; documents that cannot be read stay in the not-synchronised list (their entry
    /// is not to be trusted). An index of another version is rebuilt.
    /// </summary>
    public abstract class CIndexDatenbankBase<T_Item, T_Doc>
        where T_Item : CIndexDatenbankItemBase
        where T_Doc : CDocument
    {
        public const int CurrentVersionIndexDatenbank = 1;

        /// <summary>
        /// Written into the index root and compared on reading; an index file with another version
        /// is thrown away and rebuilt.
        /// </summary>
        readonly int m_Version;
        /// <summary>The entries as the list "IDX" of elements "IE".</summary>
        class CItemList : XmlElementValueListBase<T_Item>
        {
            readonly Func<T_Item> m_Create;
            public CItemList(Func<T_Item> _Create) : base("IDX", "IE") { m_Create = _Create; }
            protected override CSuccessResult ReadItem(int MainVersion, XElement ItemElement, out T_Item Item)
            {
                Item = m_Create();
                return Item.ReadFrom(MainVersion, ItemElement);
            }
            protected override CSuccessResult WriteItem(int MainVersion, T_Item Item, XElement ItemElement)
            {
                // The item writes its own element under a temporary parent. Its attributes and
                // children are then moved onto the list's "IE" element, so entries are not nested
                // one level deeper.
                XElement Tmp = new XElement("T");
                CSuccessResult Res = Item.WriteTo(MainVersion, Tmp, true);
                foreach (XElement Own in Tmp.Elements())
                {
                    ItemElement.Add(Own.Attributes());
                    ItemElement.Add(Own.Nodes());
                }
                return Res;
            }
        }

        CItemList m_Items;
        /// <summary>
        /// Entries for files that could not be opened or summarised; rebuilt on each
        /// InitDatenbankNow and never written to the index file.
        /// </summary>
        readonly List<T_Item> m_NotSyncItems = new List<T_Item>();

        protected CIndexDatenbankBase(int _Version)
        {
            m_Version = _Version;
            m_Items = CreateList();
        }

        protected abstract T_Doc CreateDoc();
        protected abstract T_Item CreateIndexDBItem();
        protected abstract bool InitIndexEintragFrom(T_Item Eintrag, T_Doc Doc);

        CItemList CreateList()
        {
            return new CItemList(CreateIndexDBItem);
        }

        MFFSFile GetIndexFile(T_Doc Doc)
        {
            // The name is the document class name plus ".index", in the document folder itself.
            return Doc.GetDocumentFolder().GetFile(typeof(T_Doc).Name + ".index");
        }

        public void InitDatenbankNow(object Parent)
        {
            // Used only to find the folder and the extension; each document to index is opened in
            // a fresh instance.
            T_Doc Template = CreateDoc();
            MFFSFile IndexFile = GetIndexFile(Template);
            m_Items = CreateList();
            m_NotSyncItems.Clear();
            if (IndexFile.Exists)
            {
                XmlElementRoot Root = new XmlElementRoot("index", m_Version);
                Root.AddXmlElement(m_Items);
                using (Stream s = IndexFile.OpenRead())
                {
                    // A read failure or another version leaves an empty list, so every document is
                    // opened again and the index is rewritten.
                    if (!CSuccessResult.Success(Root.ReadFrom(s)) || Root.m_Version != m_Version)
                        m_Items = CreateList();
                }
            }

            bool bGeaendert = false;
            var Vorhanden = new List<T_Item>();
            string Ext = "." + Template.GetProjektFilesExtension();
            foreach (MFFSFile File in Template.GetDocumentFolder().GetFiles("*" + Ext))
            {
                int Index;
                T_Item Item = FindItem(File.Name, out Index);
                // Same name, ignoring case, and same UTC write time: the entry is kept without
                // opening the document.
                if (Item != null && Item.m_XmlDateiZeitstempel.Value == File.LastWriteTime.ToUniversalTime())
                {
                    Vorhanden.Add(Item);
                    continue;
                }
                bGeaendert = true;
                T_Item NewItem = CreateIndexDBItem();
                NewItem.m_XmlDateiname.Value = File.Name;
                NewItem.m_XmlDateiZeitstempel.Value = File.LastWriteTime.ToUniversalTime();
                T_Doc Doc = CreateDoc();
                // An entry counts only if the document opens and InitIndexEintragFrom succeeds.
                // Otherwise it goes to the not-synchronised list and stays out of the saved index,
                // so the file is tried again on the next call.
                if (CSuccessResult.Success(Doc.OnOpenDocumentNow(File.FullName)) && InitIndexEintragFrom(NewItem, Doc))
                    Vorhanden.Add(NewItem);
                else
                    m_NotSyncItems.Add(NewItem);
            }
            // Catches deleted files: e.g. 5 stored entries and 4 unchanged files give 4 ≠ 5, so
            // the index is rewritten.
            bGeaendert |= Vorhanden.Count != m_Items.GetList().Count;
            m_Items.GetList().Clear();
            m_Items.GetList().AddRange(Vorhanden);
            if (bGeaendert)
            {
                XmlElementRoot Root = new XmlElementRoot("index", m_Version);
                Root.AddXmlElement(m_Items);
                using (Stream s = IndexFile.OpenWrite())
                    Root.WriteTo(s);
            }
        }

        static T_Item Find(IList<T_Item> Liste, string Dateiname, out int Index)
        {
            for (Index = 0; Index < Liste.Count; ++Index)
            {
                // The first match wins; without one, Index is -1 and null is returned.
                if (string.Equals(Liste[Index].m_XmlDateiname.Value, Dateiname, StringComparison.OrdinalIgnoreCase))
                    return Liste[Index];
            }
            Index = -1;
            return null;
        }

        public T_Item FindItem(string Dateiname, out int Index)
        {
            return Find(m_Items.GetList(), Dateiname, out Index);
        }

        public T_Item FindNotSyncItem(string Dateiname, out int Index)
        {
            return Find(m_NotSyncItems, Dateiname, out Index);
        }
    }
}
