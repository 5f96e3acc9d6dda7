/*
 * Builds the filter tab of a time view and the list tab that uses it. The filter tab creates its
 * filter views in the constructor, and each registers itself in one shared filter grid.
 * MatchtZusatzfilter then accepts an item only if every created filter contains it. The list tab
 * applies the base filtering and then the view's MatchtZusatzfilter to each item. When shown, it
 * reruns its search if the grid's m_bFilterChanged flag is set. The abstract info base builds tab
 * content on first entry and routes both background-processing questions through one overridable
 * method.
 */
using System;
using ObbeNex.Pages;
using Xamarin.Forms;
using ObbeNex.Controls;
using PelbeRen.ZeitmgmtBase.XMLElement;
using System.Threading;
using System.Collections.Generic;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtBase.DataTemplates;
using PelbeRen.ZeitmgmtBase.Base;
using ObbeNex.Base;

namespace PelbeRen.ZeitmgmtBase.Pages
{
    public class CTabHeaderCtrlItem_BaseZeitFilter : CTabHeaderCtrlItem_BaseZeitInfo, IFilterMainPage
    {
        CZeitBaseView m_ZeitBaseView;
        /// <summary>
        /// Every filter view adds itself to this grid; the list tab's OnShow also reads and clears
        /// its m_bFilterChanged flag.
        /// </summary>
        public CFilterItemGrid m_FilterItems = new CFilterItemGrid();
        private CFilterItemView_Zeit m_FilterZeit;
        private CFilterItemView_Stundenart m_FilterStundenart;
        /// <summary>
        /// The two Baustelle filters stay null when the view reports no site filter, and
        /// MatchtZusatzfilter treats a null filter as passing.
        /// </summary>
        private CFilterItemView_Baustelle m_FilterBaustellenAktiv;
        private CFilterItemView_Mitarbeiter m_FilterMitarbeiterAktiv;
        private CFilterItemView_Baustelle m_FilterBaustellenInaktiv;
        private CFilterItemView_Mitarbeiter m_FilterMitarbeiterInaktiv;

        public CTabHeaderCtrlItem_BaseZeitFilter(CZeitBaseView _ZeitBaseView)
            : base(_ZeitBaseView, "Filter", "Filter.png")
        {
            m_ZeitBaseView = _ZeitBaseView;

            string FesterBstName;
            // HabeBaustellenFilter also yields a name through the out parameter. When it returns
            // false, a read-only entry showing that name is added, and neither Baustelle filter is
            // created.
            bool HabeBaustellenFilter = m_ZeitBaseView.HabeBaustellenFilter(out FesterBstName);
            if (!HabeBaustellenFilter)
            {
                AddFilter(new CFilterItemView_NurfesteBaustelle(m_ZeitBaseView, FesterBstName));
            }

            // Each AddFilter appends to the same array, so the array order follows these calls:
            // Zeit, Baustelle(true), Mitarbeiter(true), Stundenart, Baustelle(false),
            // Mitarbeiter(false).
            AddFilter(m_FilterZeit = new CFilterItemView_Zeit(m_ZeitBaseView));
            if (HabeBaustellenFilter)
            {
                AddFilter(m_FilterBaustellenAktiv = new CFilterItemView_Baustelle(_ZeitBaseView, true));
            }
            AddFilter(m_FilterMitarbeiterAktiv = new CFilterItemView_Mitarbeiter(_ZeitBaseView, true));

            AddFilter(m_FilterStundenart = new CFilterItemView_Stundenart(m_ZeitBaseView));

            if (HabeBaustellenFilter)
            {
                AddFilter(m_FilterBaustellenInaktiv = new CFilterItemView_Baustelle(_ZeitBaseView, false));
            }
            AddFilter(m_FilterMitarbeiterInaktiv = new CFilterItemView_Mitarbeiter(_ZeitBaseView, false));
        }

        /// <summary>
        /// Hands the grid's m_FilterArray to the view, which adds itself to it.
        /// </summary>
        public void AddFilter(CFilterItemView Filter)
        {
            Filter.AddFilter(m_FilterItems.m_FilterArray);
        }

        protected override View CreateMainContent()
        {
            return m_FilterItems.GetMainView();
        }




        /// <summary>
        /// These three calls forward to the filter grid, so this tab's background preparation and
        /// UI refresh are whatever the grid does.
        /// </summary>
        public override bool NeedsDataProcessingInBackgroundMain() { return m_FilterItems.NeedsDataProcessingInBackgroundMain(); }
        public override void InitDataBk() { m_FilterItems.InitDataBk(); }
        public override void UpdateUI() { m_FilterItems.UpdateUI(); }




        public override void OnShow()
        {
            base.OnShow();
            // Clearing the flag when the filter tab is shown drops any earlier change mark. The
            // list tab then reruns its search only for changes made after this point.
            m_FilterItems.m_bFilterChanged = false;
        }


        /// <summary>
        /// Checks the filters in a fixed order and returns false at the first one that does not
        /// contain the item. Example: an item whose date lies inside the Zeit filter but whose
        /// Stundenart is excluded returns false before any Baustelle or Mitarbeiter filter runs.
        /// </summary>
        public bool MatchtZusatzfilter(XmlElementZeitItemBase Item)
        {
            if ((m_FilterZeit != null) && (!m_FilterZeit.Enthaelt(Item.GetDatum())))
            {
                return false;
            }
            // The Stundenart filter receives both the item's hour-type value and its
            // m_XmlIstNeuZWG flag.
            if ((m_FilterStundenart != null) && (!m_FilterStundenart.Enthaelt(Item.m_XmlStundenart.Value, Item.m_XmlIstNeuZWG.Value)))
            {
                return false;
            }

            if ((m_FilterBaustellenAktiv != null) && (!m_FilterBaustellenAktiv.Enthaelt(Item)))
            {
                return false;
            }
            if ((m_FilterMitarbeiterAktiv != null) && (!m_FilterMitarbeiterAktiv.Enthaelt(Item)))
            {
                return false;
            }

            if ((m_FilterBaustellenInaktiv != null) && (!m_FilterBaustellenInaktiv.Enthaelt(Item)))
            {
                return false;
            }
            if ((m_FilterMitarbeiterInaktiv != null) && (!m_FilterMitarbeiterInaktiv.Enthaelt(Item)))
            {
                return false;
            }

            return true;


        }

        #region IFilterPage
         /// <summary>
         /// These IFilterMainPage members pass the page parent and the save/restore calls on to the
         /// filter grid. GetTab returns this tab itself.
         /// </summary>
         public void SetNewPageParent(PageBaseWithProgress Page) { m_FilterItems.SetNewPageParent(Page); }
        public CTabHeaderCtrlItem GetTab() { return this; }
        public void SaveState() { m_FilterItems.SaveState(); }
        public void ResetFromSavedState() { m_FilterItems.ResetFromSavedState(); }
        
        #endregion
    }

    /// <summary>
    /// Derived tabs supply CreateMainContent, and m_Parent gives them the view's list and filter
    /// check.
    /// </summary>
    public abstract class CTabHeaderCtrlItem_BaseZeitInfo : CTabHeaderCtrlItem
    {
        protected CZeitBaseView m_Parent;

        public CTabHeaderCtrlItem_BaseZeitInfo(CZeitBaseView _Parent, string _Title, string _IconID) : base(_Title, _IconID) { m_Parent = _Parent; }

        protected abstract View CreateMainContent();

        #region Pie Tab

        #region Pie Header
        public override void OnFirstEnterPage()
        {
            base.OnFirstEnterPage();
            // The content is built only on the first entry, after the base handling, and stored in
            // m_Content.
            m_Content = CreateMainContent();
        }

        /// <summary>
        /// Defaults to true. Both background-processing queries below return this value, so one
        /// override changes both.
        /// </summary>
        public virtual bool NeedsDataProcessingInBackgroundMain()
        {
            return true;
        }

        #endregion

        public override bool NeedsDataProcessingInBackground_ReEnterTab() { return NeedsDataProcessingInBackgroundMain(); }
        public override bool NeedsDataProcessingInBackground() { return NeedsDataProcessingInBackgroundMain(); }
        /// <summary>
        /// OnReEnter itself only calls UpdateUI; it does not call InitDataBk.
        /// </summary>
        public override void OnReEnter() { UpdateUI(); }
        #endregion

        #region Content
        public MFListViewMitSuche<XmlElementZeitItemBase> GetListView() { return m_Parent.GetListView(); }

        /// <summary>
        /// Returns the list view's m_GesamtArray, which the overview tab iterates and filters on
        /// its own.
        /// </summary>
        protected IList<XmlElementZeitItemBase> GetGesamtArray()
        {
            return GetListView().m_GesamtArray;
        }

        private void GotoTabDaten()
        {
            m_Parent.GotoTabDaten();
        }
        #endregion
    }

    public class CTabHeaderCtrlItem_BaseZeitliste : CTabHeaderCtrlItem_ListeMitZeitstempel<XmlElementZeitItemBase>
    {
        CZeitBaseView m_ZeitBaseView;
        #region CTabHeaderItem_XmlTaetigkeit
        public CTabHeaderCtrlItem_BaseZeitliste(CZeitBaseView _View, List<XmlElementZeitItemBase> _Data)
            : base(_View, _Data)
        {
            m_ZeitBaseView = _View;
        }

        public virtual bool HabeIconAktualisieren() { return true; }

        #endregion

        #region CMFListViewMitSucheTab

        protected override DataTemplate CreateDataTemplate()
        {
            return DataTemplate_ZeitBaseItem.Create(this);
        }

        protected override void Execute(XmlElementZeitItemBase Item)
        {
            // If the view builds no page for the item (null), nothing is opened.
            PageBaseWithProgress Page = m_ZeitBaseView.CreatePageShowContent_H(Item);
            if (Page != null)
            {
                m_Parent.StartNewPage(Page, true);
            }
        }

        public override void OnShow()
        {

            // GetCurFilter may return null, and then no search is rerun.
            CTabHeaderCtrlItem_BaseZeitFilter Tab_Zeitfilter = m_ZeitBaseView.GetCurFilter();
            if ((Tab_Zeitfilter != null) &&
                (Tab_Zeitfilter.m_FilterItems.m_bFilterChanged))
            {
                // The flag is cleared before StarteSuche, so the next show does not rerun the
                // search for the same change.
                Tab_Zeitfilter.m_FilterItems.m_bFilterChanged = false;

                StarteSuche();
            }
        }

        protected override void OnListViewItemsSourceChange(Object sender, IList<XmlElementZeitItemBase> Data)
        {
            base.OnListViewItemsSourceChange(sender, Data);
            // A null source is skipped; otherwise every item of the new source gets
            // m_ParentZeitBaseView set to this view.
            if (Data != null)
            {
                foreach (XmlElementZeitItemBase f in Data)
                {
                    f.m_ParentZeitBaseView = m_ZeitBaseView;
                }
            }
        }

        /// <summary>
        /// Runs the base filtering first, then keeps only the items the view's MatchtZusatzfilter
        /// accepts, in their original order. If the base returns null, the result is an empty list.
        /// The cancel token is only passed to the base call.
        /// </summary>
        protected override List<XmlElementZeitItemBase> AnwendenZusatzfilter(List<XmlElementZeitItemBase> Array, CancellationToken cancelToken)
        {
            List<XmlElementZeitItemBase> Result = new List<XmlElementZeitItemBase>();

            Array = base.AnwendenZusatzfilter(Array, cancelToken);


            if (Array != null)
            {
                foreach (XmlElementZeitItemBase Item in Array)
                {
                    if (m_ZeitBaseView.MatchtZusatzfilter(Item))
                    {
                        Result.Add(Item);
                    }
                }
            }

            return Result;

        }



        #endregion

    }

}
