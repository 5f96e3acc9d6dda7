using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A tabbed input page walked like an assistant: the tabs (GetTabs) are steps, OnButtonClicked
    /// moves Incr steps on or back (a step is left forward only when its CanLeave succeeds), and
    /// moving on past the last step takes the input over (OnUpdateData) and closes the page
    /// (OnCloseAssistent).
    /// </summary>
    public abstract class CTabbedDialogBaseView_AssistentMode : CTabbedDialogBaseView
    {
        protected CTabbedDialogBaseView_AssistentMode() : base(null)
        {
        }

        protected abstract void GetTabs(IList<ITabbedDialogBaseTab> Array);

        protected sealed override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            GetTabs(Array);
            return Array.Count > 0 ? Array[0] : null;
        }

        public async void OnButtonClicked(int Incr)
        {
            int Index = m_Tabs.FindIndex(t => t.GetTab() == m_TabHeaderCtrl.m_CurTab);
            if (Incr > 0 && Index >= 0)
            {
                CSuccessResult Res = await m_Tabs[Index].GetTab().CanLeave();
                if (!CSuccessResult.Success(Res))
                {
                    await CSuccessResult.ShowFehlermeldung(Res, this);
                    return;
                }
                // A step's HasData is asked when it is left (the next step may read what it took over).
                if (!m_Tabs[Index].HasData(out string Meldung))
                {
                    await CSuccessResult.ShowFehlermeldung(CSuccessResult.Fehler(Meldung), this);
                    return;
                }
            }
            Index += Incr;
            if (Index < 0)
                return;
            if (Index < m_Tabs.Count)
            {
                m_TabHeaderCtrl.SelectTab(m_Tabs[Index].GetTab());
                // On the last step OK (taking the input over) shows.
                if (Index == m_Tabs.Count - 1)
                    m_OkCancelHelper.SetModified(true);
                return;
            }
            CSuccessResult Ergebnis = CheckTabs();
            if (CSuccessResult.Success(Ergebnis))
                Ergebnis = await OnUpdateData();
            if (!CSuccessResult.Success(Ergebnis))
            {
                await CSuccessResult.ShowFehlermeldung(Ergebnis, this);
                return;
            }
            m_ShowSuccessToast?.Invoke(Ergebnis);
            m_OkCancelHelper.SetModified(false);
            await OnCloseAssistent();
        }

        /// <summary>Closes the page once the input is taken over.</summary>
        protected virtual async Task OnCloseAssistent()
        {
            await CloseNow();
        }
    }
}
