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
        public PageKonfigurationBase m_Parent;

        protected CTabPageKonfigurationBase(PageKonfigurationBase _Parent, string _Title, string _IconID) : base(_Parent, _Title, _IconID)
        {
            m_Parent = _Parent;
        }

        public abstract CSuccessResult OnUpdateData();

        /// <summary>An input of the tab changed: the page asks before its changes are dropped.</summary>
        public void SetModified()
        {
            m_Parent.SetModified();
        }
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

        /// <summary>How the photos of the photo documentation are reduced for the upload.</summary>
        class CTabPageKonfiguration_FotoDoku : CTabPageKonfigurationBase
        {
            readonly CheckBox m_CheckOriginal = new CheckBox { IsChecked = PelbeRen.FotoDoku.CFotoDokuOptions.Current.m_Local.m_Mode == PelbeRen.FotoDoku.T_FotoDokuOption_Mode.Nicht_kleiner };

            public CTabPageKonfiguration_FotoDoku(PageKonfigurationBase _Parent) : base(_Parent, "Fotodoku", null)
            {
                m_CheckOriginal.CheckedChanged += (s, e) => SetModified();
            }

            protected override void GetFrameContentList(List<CFrameContent> content)
            {
                var Zeile = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { m_CheckOriginal, CCommon.CreateTextLabel("Fotos nicht verkleinern") } };
                content.Add(new CFrameContent_Zeile(m_Parent, "Fotos", Zeile));
            }

            class CFrameContent_Zeile : CFrameContent
            {
                readonly View m_Zeile;
                public CFrameContent_Zeile(PageBaseWithProgress _Parent, string _Title, View _Zeile) : base(_Parent, _Title) { m_Zeile = _Zeile; }
                protected override View CreateContent() { return m_Zeile; }
            }

            public override CSuccessResult OnUpdateData()
            {
                PelbeRen.FotoDoku.CFotoDokuOptions.Current.m_Local.m_Mode = m_CheckOriginal.IsChecked ? PelbeRen.FotoDoku.T_FotoDokuOption_Mode.Nicht_kleiner : PelbeRen.FotoDoku.T_FotoDokuOption_Mode.TakeFotoUndUploadOri;
                return CSuccessResult.OK();
            }
        }

        List<CTabPageKonfigurationBase> m_Tabs;
        readonly List<ObbeNex.Data.CAppProperties> m_ForSave = new List<ObbeNex.Data.CAppProperties>();
        bool m_bModified;
        CTabHeaderCtrl m_TabHeaderCtrl;

        protected abstract void AddKonfigurationTabs(List<CTabPageKonfigurationBase> Array);

        protected void AddTab_Anzeige(List<CTabPageKonfigurationBase> Array)
        {
            Array.Add(new CTabPageKonfiguration_Anzeige(this));
        }

        protected void AddTab_FotoDoku(List<CTabPageKonfigurationBase> Array)
        {
            Array.Add(new CTabPageKonfiguration_FotoDoku(this));
        }

        /// <summary>Settings a tab took over in OnUpdateData; they are saved once every tab succeeded.</summary>
        public void AddForSave(ObbeNex.Data.CAppProperties Props)
        {
            if (!m_ForSave.Contains(Props))
                m_ForSave.Add(Props);
        }

        /// <summary>From the first change on, leaving the page without saving asks first.</summary>
        public void SetModified()
        {
            if (m_bModified)
                return;
            m_bModified = true;
            CanClosePageHandler.Add(FrageVerwerfen);
        }

        async System.Threading.Tasks.Task<bool> FrageVerwerfen()
        {
            return !m_bModified || await DisplayAlert("Achtung", GetCanTerminatedPageSafelyMsgHint() + "\nÄnderungen verwerfen?", "Ja", "Nein");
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
            foreach (ObbeNex.Data.CAppProperties Props in m_ForSave)
                Props.SaveNow();
            // The display and photo choices are stored with the app's configuration, read at the next start.
            PelbeRen.Konfiguration.CKonfiguration.Current.Speichern();
            m_ForSave.Clear();
            m_bModified = false;
            await CloseNow();
        }
    }
}
