/*
 * Start button for brochures. It has the fixed title "Prospekte", takes access from the brochure
 * browser's main access flag, and pushes a new brochure file-list page when opened.
 */
namespace SysaLin
{
    class CMobilStartButtonInfo_Prospekte : IMobilStartButtonInfo
    {
        public CMobilStartButtonInfo_Prospekte()
        {
        }

        public string GetTitle()
        {
            return "Prospekte";
        }

        public bool HabeZugangsrecht()
        {
            return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_ProspektBrowser.m_MainZugang;
        }

        public void OpenDocument(ObbeNex.Pages.PageBaseWithProgress Parent)
        {
            Parent.StartNewPage(new PelbeRen.Prospekte.Pages.PageProspekteDateiListe(), true);
        }
    }
}
