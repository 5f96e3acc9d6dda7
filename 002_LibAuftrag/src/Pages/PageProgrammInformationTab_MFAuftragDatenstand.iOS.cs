/*
 * Program-information tab that shows the data status held by
 * CInfoUeberMFAuftragDatenstand.Current, using the display logic of
 * PageProgrammInformationTab_ShowJobBasedPrgDatenstand.
 */
using LibAuftrag.Datenaktualisierung;
using JobBasedPrgBase.Pages;
using PelbeRen.Prospekte.Datenaktualisierung;
using PelbeRen.Prospekte.Pages;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
    class PageProgrammInformationTab_MFAuftragDatenstand : PageProgrammInformationTab_ShowJobBasedPrgDatenstand
    {
        public PageProgrammInformationTab_MFAuftragDatenstand(PageBaseWithProgress _Parent)
            : base(_Parent)
        {
        }
        protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
        {
            return CInfoUeberMFAuftragDatenstand.Current;
        }
    }
}
