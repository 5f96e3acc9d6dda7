using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Pages;
using PelbeRen.Prospekte.Datenaktualisierung;
using PelbeRen.Prospekte.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;

namespace PelbeRen.Prospekte.Pages
{
    /// <summary>
    /// The brochures held on the device; the menu opens the server's brochure list to fetch more.
    /// </summary>
    class PageProspekteDateiListe : PageStammdatenDateiListe<CProspektDoc>
    {
        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            if (CZugangsdaten.IstVerbindungsTypWebServer)
                AddMenuButton("Prospekte am Server", () => StartNewPage(new PageProspekteDateiDownload()));
        }
    }

    /// <summary>The server's brochures by folder; the chosen ones are fetched into "Prospekte".</summary>
    class PageProspekteDateiDownload : PageStammdatenDateiDownload
    {
        public PageProspekteDateiDownload() : base(new CProspektDoc())
        {
        }

        bool m_bListeGeladen;

        /// <summary>On the first appearance the server's list is fetched, then shown.</summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (m_bListeGeladen)
                return;
            m_bListeGeladen = true;
            await new CAktualisierungDirect_Download_Dateiliste(this).Starten(this, false, false);
            await Reload();
        }

        public override CDatenaktualisierung_Dateiliste CreateDatenaktualisierung_Dateiliste(CAssistentSchritt_DatenaktualisierungBase _Parent)
        {
            return new CDatenaktualisierung_Dateiliste_Prospekte(_Parent);
        }

        public override CDatenaktualisierung_StammdatenDateiContent CreateDatenaktualisierung_DateiContent(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste)
        {
            var Content = new CDatenaktualisierung_DateiContent_Prospekte(_Parent, _Dateiliste);
            Content.m_bUpdateOnlyExistentFiles = false;
            return Content;
        }
    }
}
