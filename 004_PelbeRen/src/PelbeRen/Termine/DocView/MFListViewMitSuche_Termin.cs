using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using PelbeRen.Termine.Base;
using Xamarin.Forms;

namespace PelbeRen.Termine.DocView
{
    /// <summary>
    /// The planner list: rows of CTerminListEntryBase, a search bar as list header when the view
    /// wants one, and the list's refresh indicator as progress.
    /// </summary>
    public class MFListViewMitSuche_Termin : MFListView<CTerminListEntryBase>
    {
        public bool m_bBenoetigeSuchenContainer;
        public bool m_bAlwaysShowSearch;
        readonly CTerminView m_View;
        readonly SearchBar m_SearchBar = new SearchBar { Placeholder = "Suchen" };
        List<CTerminListEntryBase> m_Alle = new List<CTerminListEntryBase>();

        public MFListViewMitSuche_Termin(CTerminView _View)
        {
            m_View = _View;
            HasUnevenRows = true;
            m_SearchBar.TextChanged += (s, e) =>
            {
                m_View.CurrentSuchbegriff = e.NewTextValue;
                Filtern();
            };
        }

        public bool BenoetigeSuchenContainer()
        {
            return m_bBenoetigeSuchenContainer;
        }

        public void ShowProgress()
        {
            IsRefreshing = true;
        }

        public void ShowListView()
        {
            Header = m_bAlwaysShowSearch ? m_SearchBar : null;
            IsRefreshing = false;
        }

        /// <summary>Shows the rows that match the search term (all rows without one).</summary>
        public void SetGesamtArray(IEnumerable<CTerminListEntryBase> Array, string Suchbegriff)
        {
            m_Alle = Array.ToList();
            if (Suchbegriff != null)
                m_View.CurrentSuchbegriff = Suchbegriff;
            Filtern();
        }

        void Filtern()
        {
            string s = m_View.CurrentSuchbegriff;
            SetGesamtArray(string.IsNullOrEmpty(s) ? m_Alle : m_Alle.Where(x => x.Match(s)).ToList());
        }
    }
}
