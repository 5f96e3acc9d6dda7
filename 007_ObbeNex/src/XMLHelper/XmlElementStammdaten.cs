using System.Collections.Generic;
using ObbeNex.Base;

namespace ObbeNex.XMLHelper
{
    /// <summary>
    /// One master-data record (user, machine, call ...): it has a display name, sorts against
    /// other records, matches a search text and names the tree folders it belongs to.
    /// </summary>
    public abstract class XmlElementStammdaten : XmlElementComplexData, ICompareItem
    {
        public XmlElementStammdaten(string _Name) : base(_Name)
        {
        }

        public abstract string GetName();
        public abstract int Compare(ICompareItem _rhs);
        public abstract bool Match(string Suchbegriff);
        public abstract void GetStrukturbaumZuordnung(List<string> Array);

        /// <summary>The text the record shows in lists.</summary>
        public string m_ListItem => GetName();
    }
}
