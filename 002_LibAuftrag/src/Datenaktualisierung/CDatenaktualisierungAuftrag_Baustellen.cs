using PelbeRen.ZeitmgmtBase.Datenaktualisierung;
using ObbeNex.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
  /// <summary>
  /// Baustelleninformationen werden für die Auftragsbearbeitung nicht benötigt.
  /// Die Dateien werden jedoch für die Zeitzuordnung im Auftrag benötigt.
  /// </summary>
  public class CDatenaktualisierungAuftrag_Baustellen : CDatenaktualisierung_Baustellen
  {
    /// <summary>
    /// Sites are synced only for the time assignment on jobs.
    /// </summary>
    public CDatenaktualisierungAuftrag_Baustellen(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberMFAuftragDatenstand.Current.m_PropBaustellen;
    }

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_BaustellenListe;
    }
    /// <summary>
    /// Always allowed, so no access-right check blocks the site download.
    /// </summary>
    protected override bool HabeZugangsrecht()
    {
      return true;
    }
  }
}
