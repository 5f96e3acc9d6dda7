using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>A tab of the configuration page; OnUpdateData takes its input over when the page saves.</summary>
    public abstract class CTabPageKonfigurationBase : CTabHeaderCtrlItem_FrameContentList
    {
        protected PageKonfigurationBase m_Parent;

        protected CTabPageKonfigurationBase(PageKonfigurationBase _Parent, string _Title, string _IconID) : base(_Parent, _Title, _IconID)
        {
            m_Parent = _Parent;
        }

        public abstract CSuccessResult OnUpdateData();
    }

    /// <summary>
    /// The program configuration: the tabs of AddKonfigurationTabs and a button "Speichern" that
    /// lets every tab take its input over; the first failure is shown and keeps the page open.
    /// </summary>
    public abstract class PageKonfigurationBase : PageBaseWithProgress
    {
        /// <summary>The display design (light, dark, as the system).</summary>
        class CTabPageKonfiguration_Anzeige : CTabPageKonfigurationBase
        {
            readonly CTabHeaderCtrlItem_KonfigurationAnzeige m_Anzeige;

            public CTabPageKonfiguration_Anzeige(PageKonfigurationBase _Parent) : base(_Parent, "Anzeige", null)
            {
                m_Anzeige = new CTabHeaderCtrlItem_KonfigurationAnzeige(_Parent);
            }

            protected override void GetFrameContentList(List<CFrameContent> content)
            {
                content.Add(new CFrameContent_Darkmode(m_Anzeige));
            }

            public override CSuccessResult OnUpdateData()
            {
                CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode = m_Anzeige.m_BackgroundForegroundDesignMode;
                return CSuccessResult.OK();
            }
        }

        List<CTabPageKonfigurationBase> m_Tabs;
        CTabHeaderCtrl m_TabHeaderCtrl;

        protected abstract void AddKonfigurationTabs(List<CTabPageKonfigurationBase> Array);

        protected void AddTab_Anzeige(List<CTabPageKonfigurationBase> Array)
        {
            Array.Add(new CTabPageKonfiguration_Anzeige(this));
        }

        public override string GetPageSubTitle()
        {
            return "Konfiguration";
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            if (m_Tabs == null)
            {
                m_Tabs = new List<CTabPageKonfigurationBase>();
                AddKonfigurationTabs(m_Tabs);
                m_TabHeaderCtrl = new CTabHeaderCtrl(new List<CTabHeaderCtrlItem>(m_Tabs), m_Tabs.Count > 0 ? m_Tabs[0] : null, this);
            }
            Parent.Children.Add(m_TabHeaderCtrl.GetMainView());
            Parent.Children.Add(CCommon.CreateButton("Speichern", OnSpeichern));
        }

        async void OnSpeichern()
        {
            foreach (CTabPageKonfigurationBase Tab in m_Tabs)
            {
                CSuccessResult Res = Tab.OnUpdateData();
                if (!CSuccessResult.Success(Res))
                {
                    await DisplayAlert("Achtung", CSuccessResult.GetFehlermeldung(Res), "OK");
                    return;
                }
            }
            await CloseNow();
        }
    }
}
