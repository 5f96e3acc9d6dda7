using System;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;

namespace LibAuftrag.Tab
{
    /// <summary>
    /// A tab showing a structure tree (m_Strukturbaum) as a tree view; a tap on an entry raises
    /// OnSelChanged with its node (null when nothing is selected).
    /// </summary>
    class CTabHeaderCtrlItem_Strukturbaum : CTabHeaderCtrlItem
    {
        internal CStrukturbaum m_Strukturbaum;
        internal CNewTreeView m_TreeView;
        internal event EventHandler<CNewTreeViewNode_Strukturbaum> OnSelChanged;

        public CTabHeaderCtrlItem_Strukturbaum() : base("Struktur", null)
        {
        }

        public override void InitDataBk()
        {
            m_TreeView = new CNewTreeView();
            if (m_Strukturbaum != null)
                m_TreeView.m_Nodes.Add(new CNewTreeViewNode_Strukturbaum(m_Strukturbaum.m_Root) { m_bExpanded = true });
            m_TreeView.OnSelChanged += (s, e) => OnSelChanged?.Invoke(this, e.m_NewSel?.m_Node as CNewTreeViewNode_Strukturbaum);
        }

        public override void UpdateUI()
        {
            m_TreeView.CreateItems();
            m_TreeView.InitUI();
            m_Content = m_TreeView;
        }
    }

    /// <summary>The part of the material filter tab that follows the tree selection.</summary>
    partial class CTabHeaderCtrlItem_Strukturbaum_MaterialWahl
    {
        void OnSelChangedFilter(object sender, CNewTreeViewNode_Strukturbaum Node)
        {
            m_CurSelStrukturBaum = Node;
            m_bFilterChanged = true;
        }
    }
}
