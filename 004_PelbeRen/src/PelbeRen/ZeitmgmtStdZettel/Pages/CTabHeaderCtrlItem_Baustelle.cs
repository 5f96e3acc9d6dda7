/*
 * Lets the user pick one active site from a list. LoadDataInBK builds the items from the active
 * sites, sorted by cost-centre text, and reports an error when the site file could not be opened.
 * Checking an item calls the OnItemSelected hook. GetSelectedBaustellenID turns the selection into
 * an ID, and InitFrom preselects the site of an existing sheet. NeedData asks the edit view
 * whether a site is needed at all.
 */
using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
    /// <summary>A site to choose, shown by its cost-centre text.</summary>
    public class CBaustelleSelItem : CListViewItemForSelection
    {
        public XmlElementBaustellenItem m_Item;

        public CBaustelleSelItem(XmlElementBaustellenItem _Item, CLabelCurrentSelections _LabelCurrentSelections) : base(_LabelCurrentSelections)
        {
            m_Item = _Item;
        }

        public override string GetText() { return m_Item.m_strItemKstStelle; }
    }

    /// <summary>
    /// Choice of one active site. In a time-sheet entry (m_EditBase) it is needed when the hour
    /// type is booked on a site; a chosen site is also handed to OnItemSelected.
    /// </summary>
    public class CTabHeaderCtrlItem_Baustelle : CTabHeaderCtrlItem_ListViewForSelection<CBaustelleSelItem>, ITabbedDialogBase
    {
        readonly CStdZettelView_EditBase m_EditBase;

        public CTabHeaderCtrlItem_Baustelle(PageBaseWithProgress _Parent, CStdZettelView_EditBase _EditBase) : base(_Parent, "Baustelle")
        {
            m_EditBase = _EditBase;
            // Single selection, so GetSelectedBaustellenID normally sees zero or one item.
            m_bModeMultiSelection = false;
        }

        protected override CSuccessResult LoadDataInBK(List<CBaustelleSelItem> Result)
        {
            var Helper = CSeriennummernHelper.Current;
            // Inactive sites are skipped, and the list is sorted by the same cost-centre text that
            // GetText shows.
            foreach (var Bst in Helper.m_BaustellenDoc.m_Daten.GetList().Where(b => b.m_XmlIstAktiv.Value).OrderBy(b => b.m_strItemKstStelle))
                Result.Add(new CBaustelleSelItem(Bst, m_LabelCurrentSelections));
            // Success depends only on whether the site file opened, so an opened file with no
            // active sites gives OK and an empty list.
            return CSuccessResult.Success(Helper._BaustellenFileHelper.ResultOpen) ? CSuccessResult.OK()
                : CSuccessResult.Fehler("Keine Baustellen vorhanden.\nBitte zuerst im Hauptmenü \"Aktualisieren\".");
        }

        protected virtual void OnItemSelected(CBaustelleSelItem Item) { }

        protected override void SetCheck(CBaustelleSelItem Item, T_SelectAll Mode)
        {
            base.SetCheck(Item, Mode);
            // Only a check that leaves the item checked triggers the hook; unchecking does not.
            if (Item.m_ListItemChecked)
                OnItemSelected(Item);
        }

        public CTabHeaderCtrlItem GetTab() { return this; }

        /// <summary>
        /// With no edit view, the tab is never required.
        /// </summary>
        public bool NeedData() { return m_EditBase != null && m_EditBase.BraucheBaustelle(); }

        public int GetSelectedBaustellenID()
        {
            var Sel = GetSelectedItems();
            // Gives 0 when nothing is selected or when more than one item is selected.
            return Sel.Count == 1 ? Sel[0].m_Item.m_XmlID.Value : 0;
        }

        public void InitFrom(XmlElementStdZettelItem Item)
        {
            // If no site is found for the stored ID, the selection stays as it was.
            var Bst = CSeriennummernHelper.Current.GetBaustellenItemZuID(Item.m_XmlBaustellenID.Value);
            // The preselection goes by cost-centre text, not by ID, and matches the text GetText
            // shows.
            if (Bst != null)
                SetInitialeSelection(new[] { Bst.m_strItemKstStelle });
        }
    }
}
