/*
 * Shows a filter entry titled "feste Baustelle" as a plain text label with the name passed to the
 * constructor. It holds nothing editable, so the save and restore overrides are left empty.
 */
using ObbeNex.Pages;
using Xamarin.Forms;
using ObbeNex.Base;

namespace PelbeRen.ZeitmgmtBase.Pages
{
    class CFilterItemView_NurfesteBaustelle : ObbeNex.Base.CFilterItemView
    {

        private string m_FesterBstName;
        public CFilterItemView_NurfesteBaustelle(PageBaseWithProgress _Parent, string _FesterBstName)
            : base(_Parent, "feste Baustelle") { m_FesterBstName = _FesterBstName; }

        public override View CreateContent()
        {
            return CCommon.CreateTextLabel(m_FesterBstName);
        }

        public override void ResetFromSavedState()
        {
           
        }

        public override void SaveState()
        {
           
        }
    }
}
