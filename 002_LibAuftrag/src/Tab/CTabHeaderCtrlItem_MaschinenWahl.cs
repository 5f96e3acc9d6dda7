/*
 * Machine selection tab for a site diary entry. LoadDataInBK wraps each machine from the machine
 * document in a CGewaehlteMaschine item and raises bResetItemsSource, so the next UpdateUI clears
 * the list's ItemsSource before the base rebuilds it. Only one machine can be selected. HasData
 * stores that machine in m_SelMat, where the quantity tab reads it. Executing an item calls the
 * parent's OnButtonClicked with 1.
 */
using System;
using System.Collections.Generic;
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
using PelbeRen.ZeitmgmtBase.DocView;

namespace LibAuftrag.Tab
{
    //===============================================================================================
    //===============================================================================================
    public class CGewaehlteMaschine : ObbeNex.Controls.CListViewItemForSelection
    {
        /// <summary>
        /// Machine record. Its description is the list text, and the quantity tab reads its unit.
        /// </summary>
        public PelbeRen.ZeitmgmtBase.XMLElement.XmlElementMaschinenItem m_Item;

        /// <summary>
        /// Constant display values for every row: the check box is visible, and the text is
        /// start-aligned with no decoration and no bold.
        /// </summary>
        public bool m_CheckBoxIsVisible { get { return true; } }
        public Xamarin.Forms.TextAlignment m_HorizontalTextAlignment { get { return Xamarin.Forms.TextAlignment.Start; } }
        public Xamarin.Forms.TextDecorations m_TextDecoration { get { return Xamarin.Forms.TextDecorations.None; } }
        public Xamarin.Forms.FontAttributes m_FontAttr { get { return Xamarin.Forms.FontAttributes.None; } }

        public override string GetText()
        {
            return m_Item.m_XmlBezeichnung.Value;
        }

        //===========================================================================================
        public CGewaehlteMaschine(PelbeRen.ZeitmgmtBase.XMLElement.XmlElementMaschinenItem _Item, CLabelCurrentSelections _LabelCurrentSelections) : base(_LabelCurrentSelections)
        {
            m_Item = _Item;
        }
    }

	//===============================================================================================
	//===============================================================================================
	internal class CTabHeaderCtrlItem_MaschinenWahl : ObbeNex.Controls.CTabHeaderCtrlItem_ListViewForSelection<CGewaehlteMaschine>, ITabbedDialogBaseTab
    {
        private DocView.CBautagebuchMaschinenEingabeView    m_Parent;

        /// <summary>
        /// Null until HasData sees exactly one selection. After that it keeps the last such
        /// machine.
        /// </summary>
        internal CGewaehlteMaschine    m_SelMat;
        /// <summary>
        /// Set during loading and cleared by the first UpdateUI that follows, so the old
        /// ItemsSource is dropped at most once per load.
        /// </summary>
        private bool bResetItemsSource;

        //===========================================================================================
        public CTabHeaderCtrlItem_MaschinenWahl(DocView.CBautagebuchMaschinenEingabeView _Parent)
            : base(_Parent, "Maschinen", null)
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
            return "Bitte Maschine wählen";
        }

        //===========================================================================================
        public bool NeedData()
        {
            return true;
        }

        public override void UpdateUI()
        {
            if (bResetItemsSource)
            {
                bResetItemsSource = false;
                // Detaches the old item source before base.UpdateUI runs, so the list is refilled
                // after the reload.
                m_ListView.ItemsSource = null;
            }
            base.UpdateUI();
        }

        public override void OnReEnter()
        {
            // When returning to the tab, an extra UpdateUI runs only if a load happened since the
            // last UI update.
            if (bResetItemsSource)
            {
                UpdateUI();
            }
            base.OnReEnter();
        }

        //===========================================================================================
        protected override CSuccessResult LoadDataInBK(List<CGewaehlteMaschine> Result)
        {
            try
            {
                // Raised before loading, so it is set even when loading throws.
                bResetItemsSource = true;

                CMaschinenDoc MaschDoc = DocView.CBautagebuchView.InitMaschinenDoc();

                // A null machine document yields an empty list and still reports OK.
                if (MaschDoc != null)
                {
                    foreach (XmlElementMaschinenItem M in MaschDoc.m_Daten.GetList())
                    {
                        Result.Add(new CGewaehlteMaschine(M, m_LabelCurrentSelections));
                    }
                }


                return CSuccessResult.OK();
            }
            catch (Exception e)
            {
                // Any exception is turned into an error result carrying its message.
                return CSuccessResult.Fehler(e.Message);
            }
        }

        //===========================================================================================
        // hat Daten, wird bei EndPage aufgerufen
        public override bool HasData(out string Fehlermeldung)
        {
            List<CGewaehlteMaschine> SelArray = GetSelectedItems();
            // With 0 or more than 1 selected, m_SelMat keeps its previous value, and the base
            // decides whether data is missing.
            if ((SelArray != null) && (SelArray.Count == 1))
            {
                m_SelMat = SelArray[0];
            }

            return base.HasData(out Fehlermeldung);
        }

        //===========================================================================================
        protected override void Execute(CGewaehlteMaschine Item)
        {
            base.Execute(Item);
            // After the base handling of the tapped item, the parent is notified with button 1,
            // the same as in the material file tab.
            m_Parent.OnButtonClicked(1);
        }

        //===========================================================================================
    }

    //===============================================================================================
    //===============================================================================================
}
