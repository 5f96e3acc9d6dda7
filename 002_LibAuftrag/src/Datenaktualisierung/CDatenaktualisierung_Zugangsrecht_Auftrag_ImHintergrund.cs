using WebServerBase.Assistenten;
using WebServerBase.DownloadTask;
using WebServerBase.Zugriffsrechte;

namespace LibAuftrag.Datenaktualisierung
{
  /// <summary>
  /// The order app's access-right step for a run without the main page (the background run): it
  /// asks as the order app does (T=AUF) and keeps the order rights (CZugangsrechtAuftrag).
  /// </summary>
  public class CDatenaktualisierung_Zugangsrecht_Auftrag_ImHintergrund : WebServerBase.Datenaktualisierung.CDatenaktualisierung_Zugangsrecht
  {
    public CDatenaktualisierung_Zugangsrecht_Auftrag_ImHintergrund(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

    protected override CZugangsrechtCommonBase GetZugangsrecht()
    {
      return LibAuftrag.Base.CZugangsrechtAuftrag.Current;
    }

    protected override CDownloadTaskWebServer_Zugangsrecht CreateDownloadTask()
    {
      return new CDownloadTaskWebServer_Zugangsrecht_Auftrag { bResetAll = m_bResetAll };
    }
  }
}
