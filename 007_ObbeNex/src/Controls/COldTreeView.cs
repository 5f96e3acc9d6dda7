/*
 * An older tree control that rebuilds its whole row list after every change. Each COldTreeViewItem
 * adds itself to its parent's children when it is constructed. AddItems flattens the tree
 * depth-first and skips the children of collapsed items, and COldTreeView hands that list to its
 * list view base. Executing an item toggles its expansion and triggers a rebuild that keeps the
 * previous selection.
 */
using ObbeNex.Base;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    public abstract class COldTreeViewItem : CSimpleListEntry
    {
        /// <summary>
        /// Null for the root item.
        /// </summary>
        COldTreeViewItem m_ParentItem;
        List<COldTreeViewItem> m_Children = new List<COldTreeViewItem>();
        public bool m_bExpanded = false;

        protected COldTreeViewItem(COldTreeViewItem _ParentItem)
        {
            m_ParentItem = _ParentItem;
            if (m_ParentItem != null)
            {
                m_ParentItem.m_Children.Add(this);
            }
        }

        /// <summary>
        /// Counts the parents: the root is 0, its children 1, their children 2.
        /// </summary>
        int GetStrukturTiefe()
        {
            if (m_ParentItem != null)
            {
                return m_ParentItem.GetStrukturTiefe() + 1;
            }
            return 0;
        }

        protected override string GetText()
        {
            StringBuilder sb = new StringBuilder();
            // Four spaces per level, then a marker: '-' expanded, '+' collapsed, '*' leaf. A
            // collapsed item at depth 2 with children begins with eight spaces and '+'.
            sb.Append(' ', GetStrukturTiefe() * 4);
            if (m_Children.Count > 0)
            {
                sb.Append(m_bExpanded ? '-' : '+');
            }
            else
            {
                sb.Append('*');
            }
            sb.Append("  ");
            this.AddItemText(sb);

            return sb.ToString();
        }

        protected abstract void AddItemText(StringBuilder sb);

        /// <summary>
        /// The item is added before its children, so the list comes out in pre-order and matches
        /// the indentation.
        /// </summary>
        internal void AddItems(List<COldTreeViewItem> Array)
        {
            Array.Add(this);
            if (m_bExpanded)
            {
                foreach (var Child in m_Children)
                {
                    Child.AddItems(Array);
                }
            }
        }

        /// <summary>
        /// Toggles only items that have children; overrides can add their own action.
        /// </summary>
        public virtual void Execute()
        {
            if (m_Children.Count > 0)
            {
                m_bExpanded = !m_bExpanded;
            }
        }
    }

    public class COldTreeView : MFListView<COldTreeViewItem>
    {
        public COldTreeViewItem m_Root;

        public COldTreeView(COldTreeViewItem _Root)
        {
            m_Root = _Root;
            base.SeparatorVisibility = SeparatorVisibility.None;
            base.bShowAlternatingItemBKColor = false;
            base.HorizontalOptions = LayoutOptions.FillAndExpand;
            base.VerticalOptions = LayoutOptions.FillAndExpand;

            // WICHTIG: Text wird von Template angelegt.
            base.ItemTemplate = CSimpleListEntry.CreateDataTemplate();
            base.RowHeight = (int)(1.2 * CCommon.DefaultCtrlFontSize);

            this.BuildItemArray();
        }

        public void BuildItemArray()
        {
            // The selection is kept across replacing the rows.
            var OldSelection = base.SelectedItem;
            List<COldTreeViewItem> Array = new List<COldTreeViewItem>();
            m_Root.AddItems(Array);
            SetGesamtArray(Array);
            base.SelectedItem = OldSelection;
        }

        protected override void Execute(COldTreeViewItem Item)
        {
            Item.Execute();

            this.BuildItemArray();
        }
    }
}
