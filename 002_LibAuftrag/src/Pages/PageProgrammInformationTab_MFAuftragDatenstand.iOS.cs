using LibAuftrag.Datenaktualisierung;
using LibAuftrag.Pages.PageTagesbericht;
using JobBasedPrgBase.Pages;
using MFMobil.Prospekte.Datenaktualisierung;
using MFMobil.Prospekte.Pages;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
    /// <summary>
    /// Data status tab that shows the job order data status instead of the generic one.
    /// </summary>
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
