using System.Collections.Generic;

namespace ObbeNex.Controls
{
    /// <summary>
    /// A node of the data tree a CNewTreeView shows: its text, its children, whether it is
    /// expanded and whether it is the row selected at start.
    /// </summary>
    public class CNewTreeViewNode
    {
        public string m_Name;
        public List<CNewTreeViewNode> m_Children = new List<CNewTreeViewNode>();
        public bool m_bExpanded = false;
        public bool m_bInitialSelect = false;

        public CNewTreeViewNode(string _Name)
        {
            m_Name = _Name;
        }

        /// <summary>The direct child of that name, or null.</summary>
        public CNewTreeViewNode FindChildByName(string Name)
        {
            return m_Children.Find(c => c.m_Name == Name);
        }
    }
}
