/*
 * Material file selection tab for a site diary entry. It lists the parent's available material
 * files by name without extension and allows a single selection. The choice is stored through
 * m_SelDatei in HasData and CanLeave. Setting m_SelDatei also copies the value into the diary
 * document's last selected file and clears its last material filter whenever the file differs.
 * Executing an item calls the parent's OnButtonClicked with 1.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



using ObbeNex;
using ObbeNex.Controls;
using ObbeNex.Base;

using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.Nutzer.XMLElement;

using LibAuftrag.XMLElement;
using Tab = LibAuftrag.Tab;
using LibAuftrag.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.Material.XMLElement;
using ObbeNex.Pages;

namespace LibAuftrag.Tab
{
    //===============================================================================================
    //===============================================================================================
    public class CGewaehlteMaterialdatei : ObbeNex.Controls.CListViewItemForSelection
    {
        /// <summary>
        /// Holds the name already stripped of its extension by LoadDataInBK. GetText applies the
        /// stripping again.
        /// </summary>
        public string m_Item;

        public override string GetText()
        {
            return CFileHelper.GetFilenameWithoutExtension(m_Item);
        }

        //===========================================================================================
        public CGewaehlteMaterialdatei(string _Item, CLabelCurrentSelections _LabelCurrentSelections) : base(_LabelCurrentSelections)
		{
            m_Item = _Item;
        }
    }

    //===============================================================================================
    //===============================================================================================
    internal class CTabHeaderCtrlItem_MaterialdateiWahl : ObbeNex.Controls.CTabHeaderCtrlItem_ListViewForSelection<CGewaehlteMaterialdatei>, ITabbedDialogBaseTab
    {
        private DocView.CBautagebuchMaterialEingabeView    m_Parent;

        /// <summary>
        /// Backing field. Writing it directly skips the document sync in the setter.
        /// </summary>
        internal string    _SelDatei;
        internal string    m_SelDatei
        {
            get
            {
                return _SelDatei;
            }
            set
            {
                _SelDatei = value;
                // string.Compare is case-sensitive, and null equals null. For example, last
                // "Stahl" with new "Holz" updates the document and clears the filter, while the
                // same "Stahl" keeps the filter.
                if (string.Compare(m_Parent.m_BautagebuchDoc.m_LastSelMaterialDatei, value) != 0)
                {
                    m_Parent.m_BautagebuchDoc.m_LastSelMaterialDatei = value;
                    // The filter is cleared so that a filter saved for the previous file is not
                    // applied to the new one.
                    m_Parent.m_BautagebuchDoc.m_LastSelMaterialFilter = null;
                }
            }
        }
        //===========================================================================================
        public CTabHeaderCtrlItem_MaterialdateiWahl(DocView.CBautagebuchMaterialEingabeView _Parent)
            : base(_Parent, "Materialdatei", null)
		{
            m_Parent = _Parent;
            m_bModeMultiSelection = false;
        }

        //===========================================================================================
        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }
        //===========================================================================================
        public override string GetEmptyDataFehlertext()
        {
            return "Bitte Materialdatei wählen";
        }
        //===========================================================================================
        public bool NeedData()
        {
            return true;
        }

        //===========================================================================================
        // hat Daten, wird bei EndPage aufgerufen
        public override bool HasData(out string Fehlermeldung)
        {
            List<CGewaehlteMaterialdatei> SelArray = GetSelectedItems();
            // Only exactly one selection updates m_SelDatei. Otherwise the previous value is kept
            // and the base decides whether data is missing.
            if ((SelArray != null) && (SelArray.Count == 1))
                m_SelDatei = SelArray[0].m_Item;

            return base.HasData(out Fehlermeldung);
        }

        //===========================================================================================
        protected override CSuccessResult LoadDataInBK(List<CGewaehlteMaterialdatei> Result)
        {
            foreach(string F  in m_Parent.m_VerfuegbareMaterialdateien)
            {
                // Names are stored without extension, so m_SelDatei and the document's last file
                // also hold names without extension.
                Result.Add(new CGewaehlteMaterialdatei(CFileHelper.GetFilenameWithoutExtension(F), m_LabelCurrentSelections));
            }

            return CSuccessResult.OK();
        }
        //===========================================================================================
        public override Task<CSuccessResult> CanLeave()
        {
            List<CGewaehlteMaterialdatei> SelItems = GetSelectedItems();
            // Null, empty or multiple selections block leaving the tab with a fixed message.
            if ((SelItems == null) || (SelItems.Count != 1))
            {
                return Task.FromResult(CSuccessResult.Fehler($"Bitte Materialdatei wählen"));
            }
            // Leaving the tab also stores the choice, so the document is updated even if HasData
            // is never called.
            m_SelDatei = SelItems[0].m_Item;

            return Task.FromResult(CSuccessResult.OK());
        }

        //===========================================================================================
        protected override void Execute(CGewaehlteMaterialdatei Item)
        {
            base.Execute(Item);
            // After the base handling of the tapped item, the parent is notified with button 1.
            m_Parent.OnButtonClicked(1);
        }

        //===========================================================================================
    }

    //===============================================================================================
    //===============================================================================================

}
