/*
 * Month grid for the planner view that takes its holiday data from the view's planner document.
 * GetFeiertagVerwaltung returns null while the view or its document is absent. m_BstPlanerView is
 * assigned only after the base constructor has run, so any call made during base construction sees
 * null.
 */
using SysaLin;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.Termine.Base;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using Xamarin.Forms;

namespace PelbeRen.BstPlaner.Base
{
    public class CBstPlanerMonthGridCtrl : CMonthGridCtrlMitFeiertagVerwaltung
    {
        CBstPlanerView m_BstPlanerView;

        public CBstPlanerMonthGridCtrl(CBstPlanerView _BstPlanerView, T_Datum _Datum) : base(_BstPlanerView, _Datum)
        {
            m_BstPlanerView = _BstPlanerView;
        }


        override protected CFeiertagVerwaltung GetFeiertagVerwaltung()
        {
            if (m_BstPlanerView == null)
                return null;
            if (m_BstPlanerView.m_BstPlanerDoc == null)
                return null;
            return m_BstPlanerView.m_BstPlanerDoc.m_FeiertagVerwaltung;
        }

    }
}
