/*
 * Wraps a user XML element as a selectable list item. It passes the current-selections label to
 * the base class and shows the user's name as its text.
 */
namespace LibAuftrag.Tab
{
    using PelbeRen.Nutzer.XMLElement;
    using ObbeNex.Controls;
    
    
    internal class CGewaehlterMitarbeiter : CListViewItemForSelection
    {
        
        internal XMLElementNutzer m_Nutzer;
        
        public CGewaehlterMitarbeiter(XMLElementNutzer _Nutzer, CLabelCurrentSelections _LabelCurrentSelections) : 
                base(_LabelCurrentSelections)
        {
            this.m_Nutzer = _Nutzer;
        }
        
        public override string GetText()
        {
            return this.m_Nutzer.GetName();
        }
    }
}
