using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.AssistentBase
{
    /// <summary>
    /// Wizard page: shows one visible step of m_Schritte at a time with the buttons "Zurück",
    /// "Weiter" and "Fertig". A step is left only when its CanLeave succeeds.
    /// </summary>
    public class CAssistentMainPage : PageBaseWithProgress
    {
        /// <summary>Reports the result of a finished input, e.g. to chain the next input page.</summary>
        public delegate void T_ShowSuccessToast(CSuccessResult Result);

        /// <summary>Button numbers of OnButtonClicked.</summary>
        const int BtnZurueck = 0, BtnWeiter = 1, BtnFertig = 2;

        public List<CAssistentSchritt> m_Schritte = new List<CAssistentSchritt>();
        public CAssistentSchritt m_CurrentAssistentSchritt;

        readonly List<CAssistentSchritt> m_Besucht = new List<CAssistentSchritt>();
        readonly ContentView m_SchrittHost = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        readonly Label m_SchrittTitel = CCommon.CreateLabel("");
        readonly Button m_BtnZurueck, m_BtnWeiter, m_BtnFertig;

        public CAssistentMainPage(string _Title = "")
        {
            Title = _Title;
            m_BtnZurueck = CCommon.CreateButton("Zurück", () => OnButtonClicked(BtnZurueck));
            m_BtnWeiter = CCommon.CreateButton("Weiter", () => OnButtonClicked(BtnWeiter));
            m_BtnFertig = CCommon.CreateButton("Fertig", () => OnButtonClicked(BtnFertig));
        }

        protected override void AddContent(bool bIsHorizontal, StackLayout Parent)
        {
            Parent.Children.Add(m_SchrittTitel);
            Parent.Children.Add(m_SchrittHost);
            Parent.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { m_BtnZurueck, m_BtnWeiter, m_BtnFertig }
            });
            // The first visible step is entered once; a rebuilt page only shows the current one again.
            if (m_CurrentAssistentSchritt == null)
                ZeigeSchritt(GetNachbar(null, +1));
            else
                ZeigeView(m_CurrentAssistentSchritt);
        }

        /// <summary>The next (+1) or previous (-1) visible step from Von; null: none.</summary>
        CAssistentSchritt GetNachbar(CAssistentSchritt Von, int Richtung)
        {
            int i = Von == null ? (Richtung > 0 ? -1 : m_Schritte.Count) : m_Schritte.IndexOf(Von);
            for (i += Richtung; i >= 0 && i < m_Schritte.Count; i += Richtung)
            {
                if (m_Schritte[i].IsVisible())
                    return m_Schritte[i];
            }
            return null;
        }

        void ZeigeSchritt(CAssistentSchritt Schritt)
        {
            m_CurrentAssistentSchritt = Schritt;
            if (Schritt == null)
                return;
            ZeigeView(Schritt);
            if (m_Besucht.Contains(Schritt))
            {
                Schritt.OnReEnter();
            }
            else
            {
                m_Besucht.Add(Schritt);
                Schritt.OnFirstEnter();
            }
            UpdateButtons();
        }

        void ZeigeView(CAssistentSchritt Schritt)
        {
            m_SchrittTitel.Text = Schritt.m_Kurzbezeichnung;
            m_SchrittHost.Content = Schritt.GetView();
            UpdateButtons();
        }

        /// <summary>Shows back only with a visible step before, next only with one after, else finish.</summary>
        public void UpdateButtons()
        {
            bool bHatNaechsten = GetNachbar(m_CurrentAssistentSchritt, +1) != null;
            m_BtnZurueck.IsVisible = m_CurrentAssistentSchritt != null && GetNachbar(m_CurrentAssistentSchritt, -1) != null;
            m_BtnWeiter.IsVisible = bHatNaechsten;
            m_BtnFertig.IsVisible = !bHatNaechsten;
        }

        /// <summary>
        /// 0 = back, 1 = next, 2 = finish. Steps that answer CanLeave at once are left before this
        /// call returns, so a caller can chain two "next" clicks.
        /// </summary>
        public async void OnButtonClicked(int Button)
        {
            CAssistentSchritt Cur = m_CurrentAssistentSchritt;
            if (Button == BtnZurueck)
            {
                CAssistentSchritt Vorher = GetNachbar(Cur, -1);
                if (Vorher != null)
                    ZeigeSchritt(Vorher);
                return;
            }
            if (Cur != null)
            {
                CSuccessResult Result = await Cur.CanLeave();
                if (!CSuccessResult.Success(Result))
                {
                    await DisplayAlert("Achtung", CSuccessResult.GetFehlermeldung(Result), "OK");
                    return;
                }
            }
            CAssistentSchritt Naechster = GetNachbar(Cur, +1);
            if (Button == BtnWeiter && Naechster != null)
            {
                ZeigeSchritt(Naechster);
                return;
            }
            CSuccessResult Fertig = await OnFertig();
            if (!CSuccessResult.Success(Fertig))
            {
                await DisplayAlert("Achtung", CSuccessResult.GetFehlermeldung(Fertig), "OK");
                return;
            }
            await OnPageSchliessen();
        }

        /// <summary>Runs when the last step is left with "Fertig"; a failure keeps the wizard open.</summary>
        protected virtual Task<CSuccessResult> OnFertig()
        {
            return Task.FromResult(CSuccessResult.OK());
        }
    }

    /// <summary>
    /// One page of a wizard. Its view is built once (CreateContent) and shown while it is the
    /// current step.
    /// </summary>
    public abstract class CAssistentSchritt
    {
        public CAssistentMainPage m_Parent;
        public string m_Kurzbezeichnung;
        View m_View;

        protected CAssistentSchritt(CAssistentMainPage _Parent, string _Kurzbezeichnung)
        {
            m_Parent = _Parent;
            m_Kurzbezeichnung = _Kurzbezeichnung;
        }

        protected abstract View CreateContent();

        internal View GetView()
        {
            return m_View = m_View ?? CreateContent();
        }

        public virtual bool IsVisible()
        {
            return true;
        }

        /// <summary>Checks the input before the step is left; a failure is shown and keeps the step.</summary>
        public virtual Task<CSuccessResult> CanLeave()
        {
            return Task.FromResult(CSuccessResult.OK());
        }

        /// <summary>Called when the step is shown for the first time.</summary>
        protected internal abstract void OnFirstEnter();

        /// <summary>Called when the step is shown again, e.g. after "Zurück".</summary>
        public virtual void OnReEnter()
        {
            m_Parent?.UpdateButtons();
        }
    }
}
