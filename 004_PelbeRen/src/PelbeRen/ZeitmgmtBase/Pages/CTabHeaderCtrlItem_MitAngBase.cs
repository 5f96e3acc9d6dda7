/*
 * Offers a selection list of users. LoadDataInBK opens the user document and lists each user whom
 * IstAngestellt reports as employed on today's date and whom ShowMitAngInAuswahl allows. The
 * InitFromSel overloads copy the current selection out as IDs, elements or names.
 */
using System;
using System.Collections.Generic;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.ZeitmgmtBase.DocView;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;

namespace PelbeRen.ZeitmgmtBase.Pages
{
    public class CNutzerSelItem : CListViewItemForSelection
    {
        public XMLElementNutzer m_Item;

        public override string GetText()
        {
            return m_Item.m_XmlName.Value;
        }

        public CNutzerSelItem(XMLElementNutzer _Item, CLabelCurrentSelections _LabelCurrentSelections)
            : base(_LabelCurrentSelections)
        {
            m_Item = _Item;
        }

    }

    public abstract class CTabHeaderCtrlItem_MitAngBase : CTabHeaderCtrlItem_ListViewForSelection<CNutzerSelItem>, ITabbedDialogBaseTab
    {
        /// <summary>
        /// Returned by NeedData; starts true and is protected, so derived tabs can change it.
        /// </summary>
        protected bool m_bNeedData = true;

        public CTabHeaderCtrlItem_MitAngBase(PageBaseWithProgress _Parent, string _Title)
            : base(_Parent, _Title, null) { }


        #region IFilterPageTab

        public CTabHeaderCtrlItem GetTab() { return this; }

        public virtual bool NeedData() { return m_bNeedData; }
        /// <summary>
        /// Derived tabs can override this to hide users by name; the default shows all of them.
        /// </summary>
        protected virtual bool ShowMitAngInAuswahl(string Name) { return true; }

        #endregion

        /// <summary>
        /// Blocks on Wait until the document is open. If opening fails, Result gets no items and
        /// the failed result is returned.
        /// </summary>
        protected override CSuccessResult LoadDataInBK(List<CNutzerSelItem> Result)
        {
            CNutzerDoc Doc = new CNutzerDoc();
            var Res=Doc.OnOpenDocument();
            Res.Wait();

            if (CSuccessResult.Success(Res.Result))
            {
                T_Datum HeuteAbfrage = T_Datum.Now;


                foreach (XMLElementNutzer Item in Doc.m_Daten.GetList())
                {
                    if ((Item.IstAngestellt(HeuteAbfrage, false)) && 
                        (ShowMitAngInAuswahl(Item.m_XmlName.Value)))
                    {
                        Result.Add(new CNutzerSelItem(Item,m_LabelCurrentSelections));
                    }
                }
            }
            return Res.Result;
        }


        /// <summary>
        /// Users whose m_XmlIstAngestellter is true go to AngestelltenIDArray; all others go to
        /// MitarbeiterIDArray.
        /// </summary>
        private static void InitFromNutzer(CNutzerSelItem Item, List<int> MitarbeiterIDArray, List<int> AngestelltenIDArray)
        {
            if (Item.m_Item.m_XmlIstAngestellter.Value)
            {
                AngestelltenIDArray.Add(Item.m_Item.m_XmlID.Value);
            }
            else
            {
                MitarbeiterIDArray.Add(Item.m_Item.m_XmlID.Value);

            }
        }

        /// <summary>
        /// All three overloads append to the lists they are given and never clear them, so repeated
        /// calls add the selection again.
        /// </summary>
        public void InitFromSel(List<int> MitarbeiterIDArray, List<int> AngestelltenIDArray)
        {
            foreach (CNutzerSelItem Item in GetSelectedItems())
            {
                InitFromNutzer(Item,MitarbeiterIDArray,AngestelltenIDArray);
            }

        }
        public void InitFromSel(List<XMLElementNutzer> Array)
        {
            foreach (CNutzerSelItem Item in GetSelectedItems())
            {
                Array.Add(Item.m_Item);
            }
        }
        public void InitFromSel(IList<string> Array)
        {
            foreach (CNutzerSelItem Item in GetSelectedItems())
            {
                Array.Add(Item.GetText());
            }
        }
   }
}
