using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// The filter of a list page: a filter button in the list's bottom toolbar opens a page with
    /// the filter (m_CurFilter, made by CreateFilter the first time), a reset button removes it.
    /// Closing the filter page with OK keeps the new filter, "Abbrechen" goes back to the saved one;
    /// either way the list is then shown again (UpdateListeNow).
    /// </summary>
    public abstract class CFilterVerwaltung
    {
        protected PageBaseWithProgress m_Parent;
        public IFilterMainPage m_CurFilter;
        CShortcutImage m_BtnFilter;
        CShortcutImage m_BtnReset;

        protected CFilterVerwaltung(PageBaseWithProgress _Parent)
        {
            m_Parent = _Parent;
        }

        public abstract IFilterMainPage CreateFilter();

        protected abstract void UpdateListeNow();

        /// <summary>Removes the filter.</summary>
        public virtual void Reset()
        {
            m_CurFilter = null;
            UpdateListeNow();
        }

        /// <summary>Called when the filter page closes.</summary>
        public virtual void OnPageSchliessen()
        {
            UpdateListeNow();
        }

        public void AddShortcutImages(CToolbarUnten Toolbar, CSimpleOnlyDataDocument TempFilterDoc)
        {
            Toolbar.AddShortcutImageButton(ref m_BtnFilter, "filter.png", OnFilter);
            if (m_CurFilter != null)
                Toolbar.AddShortcutImageButton(ref m_BtnReset, "filter_reset.png", Reset);
        }

        void OnFilter()
        {
            m_CurFilter = m_CurFilter ?? CreateFilter();
            m_CurFilter.SaveState();
            m_Parent.StartNewPage(new PageFilter(this), true);
        }

        /// <summary>The page showing the filter's tab with OK and "Abbrechen".</summary>
        class PageFilter : CBaseView
        {
            readonly CFilterVerwaltung m_Verwaltung;
            bool m_bOK;

            public PageFilter(CFilterVerwaltung _Verwaltung)
            {
                m_Verwaltung = _Verwaltung;
                m_Verwaltung.m_CurFilter.SetNewPageParent(this);
            }

            protected override void AddContent(bool bIsHoriz, StackLayout Parent)
            {
                CTabHeaderCtrlItem Tab = m_Verwaltung.m_CurFilter.GetTab();
                Tab.m_ParentContentPage = this;
                Tab.InitDataBk();
                Tab.UpdateUI();
                if (Tab.m_Content != null)
                    Parent.Children.Add(Tab.m_Content);
                Parent.Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        CCommon.CreateButton("Abbrechen", () => _ = CloseNow()),
                        CCommon.CreateButton("OK", () => { m_bOK = true; _ = CloseNow(); })
                    }
                });
            }

            protected override System.Threading.Tasks.Task CloseNow()
            {
                if (!m_bOK)
                    m_Verwaltung.m_CurFilter?.ResetFromSavedState();
                m_Verwaltung.OnPageSchliessen();
                return base.CloseNow();
            }
        }
    }
}
