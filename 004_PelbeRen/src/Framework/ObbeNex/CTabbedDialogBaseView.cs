using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// A tab of a tabbed input page; NeedData tells whether the page checks it on saving, HasData
    /// whether its input is complete (and why not).
    /// </summary>
    public interface ITabbedDialogBaseTab
    {
        CTabHeaderCtrlItem GetTab();
        bool NeedData();
        bool HasData(out string Fehlermeldung);
    }

    /// <summary>A tab that checks its own input.</summary>
    public interface ITabbedDialogBase : ITabbedDialogBaseTab
    {
    }

    /// <summary>A filter tab whose state the page saves and restores.</summary>
    public interface IFilterMainPage
    {
        void SetNewPageParent(PageBaseWithProgress Page);
        CTabHeaderCtrlItem GetTab();
        void SaveState();
        void ResetFromSavedState();
    }

    /// <summary>
    /// An input page made of tabs (AddTabs) with OK and cancel in the toolbar (m_OkCancelHelper;
    /// OK shows once the input is marked modified with m_OkCancelHelper.SetModified). OK runs
    /// OnUpdateData, which checks every tab that needs data (its HasData) and then stores the
    /// input (OnSpeichern); a failure is shown and keeps the page open, success closes it and is
    /// reported to m_ShowSuccessToast.
    /// </summary>
    public abstract class CTabbedDialogBaseView : CAssistentMainPage
    {
        public CDocument m_Doc;
        public T_ShowSuccessToast m_ShowSuccessToast;
        public PageOkCancelHelper m_OkCancelHelper;
        protected CTabHeaderCtrl m_TabHeaderCtrl;
        protected List<ITabbedDialogBaseTab> m_Tabs;
        /// <summary>Set once OK took the input over (the page then closes).</summary>
        protected bool m_bUebernommen;

        protected CTabbedDialogBaseView(CDocument _Doc)
        {
            m_Doc = _Doc;
            m_OkCancelHelper = new PageOkCancelHelper(this, OnUpdateDataUndMelden);
        }

        protected abstract ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array);

        /// <summary>Takes over the input: checks the tabs, then stores it with OnSpeichern.</summary>
        protected virtual async Task<CSuccessResult> OnUpdateData()
        {
            CSuccessResult Res = CheckTabs();
            return CSuccessResult.Success(Res) ? await OnSpeichern() : Res;
        }

        /// <summary>Stores the checked input; the default has nothing to store.</summary>
        protected virtual Task<CSuccessResult> OnSpeichern()
        {
            return Task.FromResult(CSuccessResult.OK());
        }

        async Task<CSuccessResult> OnUpdateDataUndMelden()
        {
            // The tabs are checked before the take-over also where a page's OnUpdateData replaces the base one.
            CSuccessResult Res = CheckTabs();
            if (CSuccessResult.Success(Res))
                Res = await OnUpdateData();
            if (CSuccessResult.Success(Res))
            {
                m_bUebernommen = true;
                m_ShowSuccessToast?.Invoke(Res);
            }
            return Res;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            if (m_Tabs == null)
            {
                m_Tabs = new List<ITabbedDialogBaseTab>();
                ITabbedDialogBaseTab First = AddTabs(m_Tabs);
                var Items = new List<CTabHeaderCtrlItem>();
                foreach (var t in m_Tabs)
                    Items.Add(t.GetTab());
                m_TabHeaderCtrl = new CTabHeaderCtrl(Items, First?.GetTab(), this);
            }
            Parent.Children.Add(m_TabHeaderCtrl.GetMainView());
        }

        /// <summary>Loads every tab never shown, then checks the tabs that need data; the first failure is returned.</summary>
        public CSuccessResult CheckTabs()
        {
            foreach (ITabbedDialogBaseTab Tab in m_Tabs)
                m_TabHeaderCtrl.EnsureTabData(Tab.GetTab());
            foreach (ITabbedDialogBaseTab Tab in m_Tabs)
            {
                if (!Tab.NeedData() || !Tab.GetTab().IsVisible())
                    continue;
                if (!Tab.HasData(out string Meldung))
                    return CSuccessResult.Fehler(string.IsNullOrEmpty(Meldung) ? Tab.GetTab().m_Name : Meldung);
            }
            return CSuccessResult.OK();
        }
    }
}
