/*
 * Makes a list view of order files that shows the search container only outside calendar mode,
 * once the list has at least five entries.
 */
using ObbeNex.Controls;
using ObbeNex.Pages;

namespace LibAuftrag.Pages
{
    class CAuftragListView : PageBaseWithListView_MFListViewMitSucheCtrl<ObbeNex.Base.CListViewItemFile>
    {
        MainPageMFAutftrag m_AuftragView;

        public CAuftragListView(MainPageMFAutftrag _Parent)
            : base(_Parent)
        {
            m_AuftragView = _Parent;

            m_bBenoetigeSuchenContainer = !m_AuftragView.m_bKalendarMode;
            m_MinAnzahlElementeFuerSuche = 5;
        }
    }
}
