/*
 * Two single-line text dialogs used by the material choice tab: one for a description and one for
 * a unit of measure. Each is prefilled from the parent tab's free entry when that entry exists.
 * The unit dialog also adds a " ... " button that opens a string picker over a fixed list of
 * units. A valid pick writes the unit into the entry field and closes the picker through the
 * parent tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;

namespace LibAuftrag.Tab
{
    //==========================================================
    //==========================================================
    internal class CDialogFrame_EingabeString_Bezeichnung : CDialogFrame_EingabeString
    {
        /// <summary>
        /// Parent tab, used to read the free entry's current description.
        /// </summary>
        private CTabHeaderCtrlItem_MaterialWahl    m_Parent;

        //===========================================================================================
        public CDialogFrame_EingabeString_Bezeichnung(CTabHeaderCtrlItem_MaterialWahl _Parent) : base("", "Bezeichnung", false)
        {
            m_Parent = _Parent;

            // Without a free entry, m_Value is left as the base constructor set it.
            if (m_Parent.m_FreieEingabe!=null)
                m_Value = m_Parent.m_FreieEingabe.m_Item.m_XmlKurztext1.Value;
        }

        //===========================================================================================
    }

    //==========================================================
    //==========================================================
    internal class CDialogFrame_EingabeString_Masseinheit : CDialogFrame_EingabeString
    {
        private CTabHeaderCtrlItem_MaterialWahl    m_Parent;

        /// <summary>
        /// Fixed unit choices. The picker reports an index into this list, so the order here
        /// decides which text a selection produces.
        /// </summary>
        private List<string>    m_Masseinheiten;

        //===========================================================================================
        public CDialogFrame_EingabeString_Masseinheit(CTabHeaderCtrlItem_MaterialWahl _Parent) : base("", "Maßeinheit", false )
        {
            // Building the list before anything else makes it ready before the button that uses it
            // is added.
            m_Masseinheiten = new List<string>() { "m", "m²", "m³", "std", "stk", "kg", "tag", "eim" };
            m_Parent = _Parent;

            // Prefills with the unit of the current free entry, if the parent has one.
            if (m_Parent.m_FreieEingabe != null)
                m_Value = m_Parent.m_FreieEingabe.m_Item.m_XmlMasseinheit.Value;

            // The button is appended to the base frame's Main layout, so it appears after the base
            // content.
            Main.Children.Add(CCommon.CreateButton(" ... ", OnChooseMasseinheit));
        }

        private void OnChooseMasseinheit()
        {
            CDialogStringPicker    Sel = new CDialogStringPicker(m_Masseinheiten, "Maßeinheiten", -1);
            Sel.OnSelItem += Picker_OnSelItem;

            // The picker is shown through the parent tab, and the parent later closes it in
            // Picker_OnSelItem.
            m_Parent.ShowDialog(Sel);
        }

        private void Picker_OnSelItem(object sender, int e)
        {
            // Indices outside the list, for example -1 or 8, are ignored. The entry stays
            // unchanged and the picker stays open.
            if ((e >= 0) && (e < m_Masseinheiten.Count))
            {
                // Writes to the visible entry rather than to m_Value, so the chosen unit can still
                // be edited before it is confirmed.
                m_Entry.Text = m_Masseinheiten[e];
                m_Parent.CloseDialog();
            }

        }
        //===========================================================================================
    }
}
