/*
 * Month calendar control for the order planner. It takes its holidays and its per-day marker
 * colours from the planner page, and creates CMonthGridAuftragBase as its drawing grid, passing
 * itself in so the grid can ask HabeAnzeigeFuer for each day.
 */
using SysaLin;
using ObbeNex.Base;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using ObbeNex.Tabelle;
using PelbeRen.Termine.Base;
using ObbeNex.Pages;
using LibAuftrag.Pages;
using Xamarin.Forms;
using PelbeRen.Pages;
using ObbeNex.ValueConverter;

namespace LibAuftrag.Base
{   
    class CAuftragPlanerMonthGridCtrl : CMonthGridCtrlMitFeiertagVerwaltung
    {
        MainPageMFAutftrag m_AuftragPlanerView = null;
        public CAuftragPlanerMonthGridCtrl(MainPageMFAutftrag _AuftragPlanerView, T_Datum _Datum) : base(_AuftragPlanerView, _Datum) 
        {
            m_AuftragPlanerView = _AuftragPlanerView;       
        }
        protected override CFeiertagVerwaltung GetFeiertagVerwaltung()
        {
            // Without a planner page there is no holiday source, so null is returned.
            if (m_AuftragPlanerView == null)
                return null;
            return m_AuftragPlanerView.m_FeiertagVerwaltung;
        }
        protected override CMonthGridBaseCtrlBase CreateMonthGridBaseCtrlBase(PageBaseWithProgress _Parent, T_Datum _Datum)
        {
            return new CMonthGridAuftragBase(_Parent, this, _Datum);
        }
        /// <summary>
        /// Forwards to the planner page, which decides whether a day gets a marker and in which
        /// colour.
        /// </summary>
        public bool HabeAnzeigeFuer(T_Datum Datum, out Color Clr)
        {
            return m_AuftragPlanerView.HabeAnzeigeFuer(Datum, out Clr);
        }
    }
}
