using System;
using System.Collections.Generic;
using ObbeNex.Controls;
using ObbeNex.XMLHelper;

namespace ObbeNex.Base
{
    /// <summary>A set of non-negative ids (the structure-tree ids a filter lets through).</summary>
    public class CBitArray
    {
        readonly HashSet<int> m_Bits = new HashSet<int>();
        public void Set(int Index) { m_Bits.Add(Index); }
        public bool Get(int Index) { return m_Bits.Contains(Index); }
    }

    /// <summary>
    /// One entry of a structure tree (a category of master data): its name, id, parent and
    /// children. The entry "Gesamtliste" stands for the whole list and has no node of its own.
    /// </summary>
    public class CStrukturbaumItem
    {
        public const string Gesamtliste = "Gesamtliste";
        public string m_Bezeichnung;
        public int m_ID = -1;
        public CStrukturbaumItem m_Parent;
        public List<CStrukturbaumItem> m_Children = new List<CStrukturbaumItem>();

        public bool IstGesamtliste()
        {
            return m_Bezeichnung == Gesamtliste;
        }

        /// <summary>Adds the entries from the top down to this one.</summary>
        public void AddParentHierarchie(List<CStrukturbaumItem> Parents)
        {
            m_Parent?.AddParentHierarchie(Parents);
            Parents.Add(this);
        }
    }

    /// <summary>
    /// A structure tree built from the flat list of XmlElementStrukturbaumItem (id, parent id,
    /// name) that master data files carry: each entry is added with its path of names.
    /// </summary>
    public class CStrukturbaum
    {
        public CStrukturbaumItem m_Root = new CStrukturbaumItem { m_Bezeichnung = CStrukturbaumItem.Gesamtliste };

        /// <summary>Fills Hierarchie with the names from the top entry down to Item ("id" per level after a '\t').</summary>
        public void AddStrukturbaumAlsListe(List<string> Hierarchie, List<XmlElementStrukturbaumItem> L, XmlElementStrukturbaumItem Item)
        {
            var Pfad = new List<XmlElementStrukturbaumItem>();
            for (XmlElementStrukturbaumItem Cur = Item; Cur != null && !Pfad.Contains(Cur); Cur = L.Find(x => x.m_XmlID.Value == Cur.m_XmlParentID.Value && x != Cur))
                Pfad.Insert(0, Cur);
            foreach (XmlElementStrukturbaumItem p in Pfad)
                Hierarchie.Add(p.m_XmlName.Value + "\t" + p.m_XmlID.Value);
        }

        /// <summary>Adds the path (names, each optionally with "\tid") below the root; bSort keeps children sorted.</summary>
        public void Add(List<string> Hierarchie, bool bSort)
        {
            CStrukturbaumItem Cur = m_Root;
            foreach (string Eintrag in Hierarchie)
            {
                string[] Teile = Eintrag.Split('\t');
                CStrukturbaumItem Child = Cur.m_Children.Find(c => c.m_Bezeichnung == Teile[0]);
                if (Child == null)
                {
                    Child = new CStrukturbaumItem { m_Bezeichnung = Teile[0], m_Parent = Cur };
                    Cur.m_Children.Add(Child);
                    if (bSort)
                        Cur.m_Children.Sort((a, b) => CCompare.CompareNoCase(a.m_Bezeichnung, b.m_Bezeichnung));
                }
                if (Teile.Length > 1 && int.TryParse(Teile[1], out int ID))
                    Child.m_ID = ID;
                Cur = Child;
            }
        }
    }
}

namespace ObbeNex.DocView
{
    using ObbeNex.Base;

    /// <summary>
    /// A tree-view node for a structure-tree entry. An item matches the node when one of its
    /// structure-tree assignments (ids) lies in the node's subtree.
    /// </summary>
    public class CNewTreeViewNode_Strukturbaum : CNewTreeViewNode
    {
        public CStrukturbaumItem m_StrukturbaumItem;

        public CNewTreeViewNode_Strukturbaum(CStrukturbaumItem _Item) : base(_Item.m_Bezeichnung)
        {
            m_StrukturbaumItem = _Item;
            foreach (CStrukturbaumItem Child in _Item.m_Children)
                m_Children.Add(new CNewTreeViewNode_Strukturbaum(Child));
        }

        /// <summary>Sets the ids of this entry and all entries below it.</summary>
        public void InitBitArray(CBitArray BitArray)
        {
            Init(m_StrukturbaumItem, BitArray);
        }

        static void Init(CStrukturbaumItem Item, CBitArray BitArray)
        {
            if (Item.m_ID >= 0)
                BitArray.Set(Item.m_ID);
            foreach (CStrukturbaumItem Child in Item.m_Children)
                Init(Child, BitArray);
        }

        public bool Match(XmlElementStammdaten Item, CBitArray BitArray)
        {
            if (m_StrukturbaumItem.IstGesamtliste())
                return true;
            var Zuordnung = new List<string>();
            Item.GetStrukturbaumZuordnung(Zuordnung);
            foreach (string z in Zuordnung)
            {
                if (int.TryParse(z, out int ID) && BitArray.Get(ID))
                    return true;
            }
            return false;
        }
    }
}
