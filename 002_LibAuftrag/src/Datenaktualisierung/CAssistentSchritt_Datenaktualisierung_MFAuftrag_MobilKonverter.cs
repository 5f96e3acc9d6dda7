/*
 * Mobile-converter update step for the order module. It only forwards its constructor arguments to
 * the base and makes the base use the shared `CInfoUeberMFAuftragDatenstand.Current` state object.
 */
using WebServerBase.Assistenten;
using JobBasedPrgBase.Assistent;
using ObbeNex.Base;
using JobBasedPrgBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
  class CAssistentSchritt_Datenaktualisierung_MFAuftrag_MobilKonverter : CAssistentSchritt_Datenaktualisierung_JobBasedPrg_MobilKonverter
  {
    #region CAssistentSchritt

    public CAssistentSchritt_Datenaktualisierung_MFAuftrag_MobilKonverter(JobBasedPrgBase.ISynchronisationHelper _MainPage, CAssistentMainPage_Aktualisierung Parent) : base(_MainPage, Parent) { }
    protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
    {
      return CInfoUeberMFAuftragDatenstand.Current;
    }
    #endregion

  }
}
