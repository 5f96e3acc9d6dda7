/*
 * Lists of repeated child elements: the base class reads every child that has the item name into
 * m_List and writes one element per entry, while subclasses turn one item element into a T and
 * back. Reading clears the list first and stops at the first item that fails. The wrapper element,
 * when there is one, comes from the inherited WriteTo and ReadFromContainer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.Base;

namespace ObbeNex.XMLHelper
{
    /// <summary>
    /// A list of repeated elements. With both names set, the items (named _ListElemName) sit in a
    /// wrapper element named _ListArrayName; with only one name set, the items are written straight
    /// into the parent under that name.
    /// </summary>
    public abstract class XmlElementValueListBase<T> : XmlElementDataBase
    {
        protected readonly List<T> m_List = new List<T>();
        protected readonly string m_ItemName;

        /// <summary>
        /// Example: ("Items", "Item") gives the piece name "Items" with "Item" children inside;
        /// ("Item") gives an empty piece name, so the "Item" elements sit directly in the parent.
        /// </summary>
        protected XmlElementValueListBase(string _ListArrayName, string _ListElemName)
            : base(string.IsNullOrEmpty(_ListElemName) ? "" : _ListArrayName)
        {
            m_ItemName = string.IsNullOrEmpty(_ListElemName) ? (_ListArrayName ?? "") : _ListElemName;
        }

        public List<T> GetList()
        {
            return m_List;
        }

        protected abstract CSuccessResult ReadItem(int MainVersion, XElement ItemElement, out T Item);
        protected abstract CSuccessResult WriteItem(int MainVersion, T Item, XElement ItemElement);

        public override CSuccessResult ReadFrom(int MainVersion, XElement Parent)
        {
            m_List.Clear();
            // Only direct children whose name matches case-insensitively are read; other children
            // are ignored.
            foreach (XElement e in Parent.Elements().Where(x => IsName(x, m_ItemName)))
            {
                CSuccessResult Res = ReadItem(MainVersion, e, out T Item);
                if (!CSuccessResult.Success(Res))
                    return Res;
                m_List.Add(Item);
            }
            return CSuccessResult.OK();
        }

        internal override CSuccessResult WriteContent(int MainVersion, XElement Own, bool bWriteAll)
        {
            // The loop runs over a snapshot, so changes to m_List during writing do not disturb
            // it.
            foreach (T Item in m_List.ToList())
            {
                XElement e = new XElement(m_ItemName);
                Own.Add(e);
                CSuccessResult Res = WriteItem(MainVersion, Item, e);
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            return CSuccessResult.OK();
        }
    }

    public class XmlElementValueList_ComplexData<T> : XmlElementValueListBase<T> where T : XmlElementComplexData, new()
    {
        public XmlElementValueList_ComplexData(string _ListArrayName, string _ListElemName = "")
            : base(_ListArrayName, _ListElemName)
        {
        }

        protected override CSuccessResult ReadItem(int MainVersion, XElement ItemElement, out T Item)
        {
            // Each entry is a new T that reads its components from the item element as its
            // container.
            Item = new T();
            return Item.ReadFrom(MainVersion, ItemElement);
        }

        protected override CSuccessResult WriteItem(int MainVersion, T Item, XElement ItemElement)
        {
            // WriteContent fills the given item element, so the item's own element name is not
            // used.
            return Item.WriteContent(MainVersion, ItemElement, true);
        }
    }

    public class XmlElementValueList_String : XmlElementValueListBase<string>
    {
        public XmlElementValueList_String(string _ListArrayName, string _ListElemName = "")
            : base(_ListArrayName, _ListElemName)
        {
        }

        protected override CSuccessResult ReadItem(int MainVersion, XElement ItemElement, out string Item)
        {
            // The element's whole text is taken; an empty element gives "".
            Item = ItemElement.Value;
            return CSuccessResult.OK();
        }

        protected override CSuccessResult WriteItem(int MainVersion, string Item, XElement ItemElement)
        {
            ItemElement.Value = Item ?? "";
            return CSuccessResult.OK();
        }
    }
}
