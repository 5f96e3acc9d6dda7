/*
 * Program-information tab titled "Rechte" that shows a heading chosen by connection type, followed
 * by the access rights received from the web server, one frame per access area.
 */
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Pages
{
    internal class PageProgrammInformationTab_ShowRechte : PageProgrammInformationTab
    {
        public PageProgrammInformationTab_ShowRechte(PageBaseWithProgress _Parent) : base(_Parent, "Rechte")
        {
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            if (CZugangsdaten.IstVerbindungsTypMobilKonverter)
            {
                content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "", "Einstellungen am MF Mobilkonverter"));
            }
            else
            {
                content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "", "Zugangsrechte MF WebServer"));
            }
            // Without received rights data, only a placeholder is shown. Otherwise each access
            // info adds a frame titled with its area name and holding its overview text.
            if (CZugangsrecht.Current.m_HabeDatenVonWebServer)
            {
                foreach (CZugangsInformationBase zg in CZugangsrecht.Current.m_ZugangsInformationen)
                {
                    content.Add(new CFrameContent_SimpleText(m_ParentContentPage, zg.m_Rubrik.m_External, zg.GetUeberblick()));
                }
            }
            else
            {
                content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "", "Bisher wurden noch keine Verbindungsrechte gesetzt."));
            }
        }
    }
}
