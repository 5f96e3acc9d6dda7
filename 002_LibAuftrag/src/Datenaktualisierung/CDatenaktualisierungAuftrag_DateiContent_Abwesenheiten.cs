/*
 * Binds the absence content step to the order module's command string, its `m_PropAbwesenheiten`
 * state entry and its `m_Abwesenheiten` network setting. The file list comes in through the
 * constructor.
 */
using PelbeRen.Abwesenheiten.Datenaktualisierung;
using WebServerBase.Assistenten;
using ObbeNex.Base;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
  class CDatenaktualisierungAuftrag_DateiContent_Abwesenheiten : CDatenaktualisierung_DateiContent_Abwesenheiten
  {
    #region CDatenaktualisierung

    public CDatenaktualisierungAuftrag_DateiContent_Abwesenheiten(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent, _Dateiliste) { }
    public override string GetCommand() { return "XamFileMFAuftragAbwesenheiten"; }

    #endregion
    #region CDatenaktualisierung_DateiContent_Abwesenheiten

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberMFAuftragDatenstand.Current.m_PropAbwesenheiten;
    }

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Abwesenheiten;
    }
    /// <summary>
    /// Always returns true, so this step never withholds the download for lack of an access right.
    /// </summary>
    protected override bool HabeZugangsrecht()
    {
      return true;
    }
    #endregion
  }
}
