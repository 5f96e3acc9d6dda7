using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A tabbed input page walked like an assistant: the tabs (GetTabs) are steps, "Zurück" and
    /// "Weiter" below them (or OnButtonClicked) move Incr steps on or back (a step is left forward
    /// only when its CanLeave and HasData succeed); on the last step OK shows, and it or moving on
    /// past the last step takes the input over (OnUpdateData) and closes the page (OnCloseAssistent).
    /// </summary>
    public abstract class CTabbedDialogBaseView_AssistentMode : CTabbedDialogBaseView
    {
        readonly Button m_BtnZurueck, m_BtnWeiter;
        readonly StackLayout m_Knoepfe;

        protected CTabbedDialogBaseView_AssistentMode() : base(null)
        {
            m_BtnZurueck = CCommon.CreateButton("Zurück", () => OnButtonClicked(-1));
            m_BtnWeiter = CCommon.CreateButton("Weiter", () => OnButtonClicked(1));
            m_Knoepfe = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { m_BtnZurueck, m_BtnWeiter } };
        }

        protected abstract void GetTabs(IList<ITabbedDialogBaseTab> Array);

        protected sealed override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            GetTabs(Array);
            return Array.Count > 0 ? Array[0] : null;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            base.AddContent(bIsHoriz, Parent);
            m_TabHeaderCtrl.m_KannTabWaehlen = KannTabWaehlen;
            Parent.Children.Add(m_Knoepfe);
            ZeigeSchritt(m_Tabs.FindIndex(t => t.GetTab() == m_TabHeaderCtrl.m_CurTab));
        }

        /// <summary>"Zurück" from the second step on, "Weiter" before the last; on the last step OK (taking the input over) shows.</summary>
        void ZeigeSchritt(int Index)
        {
            m_BtnZurueck.IsVisible = Index > 0;
            m_BtnWeiter.IsVisible = Index < m_Tabs.Count - 1;
            if (Index == m_Tabs.Count - 1)
                m_OkCancelHelper.SetModified(true);
        }

        /// <summary>Whether Tab may be left forward: its CanLeave and, where it checks its input, its HasData.</summary>
        async Task<CSuccessResult> PruefeTab(ITabbedDialogBaseTab Tab)
        {
            CSuccessResult Res = await Tab.GetTab().CanLeave();
            if (CSuccessResult.Success(Res) && !Tab.HasData(out string Meldung))
                Res = CSuccessResult.Fehler(Meldung);
            return Res;
        }

        /// <summary>
        /// A tapped step is shown only when every visible step before it may be left (the first that
        /// may not is named with its own message), as the later steps build on the earlier ones.
        /// </summary>
        async Task<bool> KannTabWaehlen(CTabHeaderCtrlItem Tab)
        {
            int Ziel = m_Tabs.FindIndex(t => t.GetTab() == Tab);
            for (int i = 0; i < Ziel; i++)
            {
                if (!m_Tabs[i].GetTab().IsVisible())
                    continue;
                m_TabHeaderCtrl.EnsureTabData(m_Tabs[i].GetTab());
                CSuccessResult Res = await PruefeTab(m_Tabs[i]);
                if (!CSuccessResult.Success(Res))
                {
                    await CSuccessResult.ShowFehlermeldung(Res, this);
                    return false;
                }
            }
            ZeigeSchritt(Ziel);
            return true;
        }

        public async void OnButtonClicked(int Incr)
        {
            int Index = m_Tabs.FindIndex(t => t.GetTab() == m_TabHeaderCtrl.m_CurTab);
            if (Incr > 0 && Index >= 0)
            {
                // A step's data is checked when it is left (the next step may read what it took over).
                CSuccessResult Res = await PruefeTab(m_Tabs[Index]);
                if (!CSuccessResult.Success(Res))
                {
                    await CSuccessResult.ShowFehlermeldung(Res, this);
                    return;
                }
            }
            Index += Incr;
            if (Index < 0)
                return;
            if (Index < m_Tabs.Count)
            {
                m_TabHeaderCtrl.SelectTab(m_Tabs[Index].GetTab());
                ZeigeSchritt(Index);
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

        /// <summary>OK took the input over: the page closes as the assistant's end does.</summary>
        public override Task OnPageSchliessen()
        {
            return m_bUebernommen ? OnCloseAssistent() : base.OnPageSchliessen();
        }

        /// <summary>Closes the page once the input is taken over.</summary>
        protected virtual async Task OnCloseAssistent()
        {
            await CloseNow();
        }
    }
}
