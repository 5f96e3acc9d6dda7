using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// One visible row of a CNewTreeView: the node with its depth, its parent row and its previous
    /// and next sibling nodes (used to draw the connecting lines).
    /// </summary>
    public class CNewTreeView_ViewItem : BindableObject
    {
        public static readonly BindableProperty ItemIsSelectedProperty = BindableProperty.Create("ItemIsSelected", typeof(bool), typeof(CNewTreeView_ViewItem), false,
            propertyChanged: (b, o, n) => (b as CNewTreeViewCanvasView)?.InvalidateSurface());

        public CNewTreeViewBase m_Tree;
        public int m_nIndent;
        public CNewTreeView_ViewItem m_ParentItem;
        public CNewTreeViewNode m_PrevNode;
        public CNewTreeViewNode m_Node;
        public CNewTreeViewNode m_NextNode;

        public CNewTreeView_ViewItem(CNewTreeViewBase _Tree, int _nIndent, CNewTreeView_ViewItem _ParentItem, CNewTreeViewNode _PrevNode, CNewTreeViewNode _Node, CNewTreeViewNode _NextNode)
        {
            m_Tree = _Tree;
            m_nIndent = _nIndent;
            m_ParentItem = _ParentItem;
            m_PrevNode = _PrevNode;
            m_Node = _Node;
            m_NextNode = _NextNode;
        }

        public bool ItemIsSelected
        {
            get { return (bool)GetValue(ItemIsSelectedProperty); }
            set { SetValue(ItemIsSelectedProperty, value); }
        }
    }

    /// <summary>
    /// The flat, observable list of visible rows, with range insert and removal.
    /// </summary>
    public class CTreeView_List_ViewItems : ObservableCollection<CNewTreeView_ViewItem>
    {
        public void InsertRange(int Index, IEnumerable<CNewTreeView_ViewItem> Items)
        {
            foreach (var Item in Items)
                Insert(Index++, Item);
        }

        /// <summary>
        /// Removes rows from Index on as long as Condition holds for the row at Index.
        /// </summary>
        public void RemoveRangeWhile(int Index, Func<CNewTreeView_ViewItem, bool> Condition)
        {
            while (Index < Count && Condition(this[Index]))
                RemoveAt(Index);
        }
    }

    public class TreeViewItemSelChangedEventArgs : EventArgs
    {
        public CNewTreeView_ViewItem m_OldSel;
        public CNewTreeView_ViewItem m_NewSel;

        public TreeViewItemSelChangedEventArgs(CNewTreeView_ViewItem _OldSel, CNewTreeView_ViewItem _NewSel)
        {
            m_OldSel = _OldSel;
            m_NewSel = _NewSel;
        }
    }
}
