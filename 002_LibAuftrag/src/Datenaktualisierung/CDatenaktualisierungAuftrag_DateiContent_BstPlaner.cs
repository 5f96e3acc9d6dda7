/*
 * Ties the site-planner content step to the order module's command, state entry and network
 * setting. It also swaps in order-specific classes for parsing the server XML and for the planner
 * document.
 */
using LibAuftrag.BstPlaner;
using PelbeRen.BstPlaner.Datenaktualisierung;
using PelbeRen.BstPlaner.DocView;
using ObbeNex.Base;
using ObbeNex.Download;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.Datenaktualisierung
{
  class CDatenaktualisierungAuftrag_DateiContent_BstPlaner : CDatenaktualisierung_DateiContent_BstPlaner
  {
    #region CDatenaktualisierung

    public CDatenaktualisierungAuftrag_DateiContent_BstPlaner(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent, _Dateiliste) { }
    public override string GetCommand() { return "XamFileMFAuftragBstPlaner"; }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberMFAuftragDatenstand.Current.m_PropBstPlaner;
    }

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_BstPlaner;
    }
    protected override bool HabeZugangsrecht()
    {
      return true;
    }

    #endregion

    /// <summary>
    /// A new XML wrapper is created for each download task passed in.
    /// </summary>
    protected override CWebServerDataXml GetWebServerDataXml(CDownloadTask Task)
    {
      return new CWebServerDataXml_MFAuftrag_BstPlaner(Task);
    }
    /// <summary>
    /// Returns the order-specific planner document type that the base fills.
    /// </summary>
    protected override CBstPlanerDoc CreateBstPlanerDoc()
    {
      return new CBstPlanerDoc_MFAuftrag();
    }
  }
}
