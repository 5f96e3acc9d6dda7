using ObbeNex.Base;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;

namespace SysaLin
{
    /// <summary>
    /// The planner's month grid; the holidays come from the planner document.
    /// </summary>
    public class CMonthGridCtrl : CMonthGridCtrlMitFeiertagVerwaltung
    {
        readonly CTerminView m_TerminView;

        public CMonthGridCtrl(CTerminView _TerminView, T_Datum _Datum) : base(_TerminView, _Datum)
        {
            m_TerminView = _TerminView;
        }

        protected override CFeiertagVerwaltung GetFeiertagVerwaltung()
        {
            return m_TerminView?.m_TerminDoc?.m_FeiertagVerwaltung;
        }
    }

    /// <summary>
    /// A page that can switch between a month view and a list view (CMonthYearListHelper).
    /// </summary>
    public interface IMonthYearListHelper
    {
        bool IsMonthView();
        ObbeNex.Pages.PageBaseWithProgress GetPage();
        ObbeNex.Pages.PageBaseWithProgress CreateOtherView();
    }
}
