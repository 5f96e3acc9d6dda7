/*
 * Shared start button for the appointment planner. It has the fixed title "Terminplaner", takes
 * access from the appointments main flag, and pushes the view of a new CTerminDoc built with null.
 */
using ObbeNex.Pages;
using System;

namespace SysaLin
{
    class CMobilStartButtonInfo_Termine : IMobilStartButtonInfo
    {
        public static CMobilStartButtonInfo_Termine Current = new CMobilStartButtonInfo_Termine();
        private CMobilStartButtonInfo_Termine() { }

        public string GetTitle()
        {
            return "Terminplaner";
        }

        public bool HabeZugangsrecht()
        {
            return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_Termine.m_MainZugang;
        }

        public async void OpenDocument(PageBaseWithProgress Parent)
        {
			await Parent.StartNewPage(new PelbeRen.Termine.DocView.CTerminDoc(null).CreateView(), true);
        }
    }
}
