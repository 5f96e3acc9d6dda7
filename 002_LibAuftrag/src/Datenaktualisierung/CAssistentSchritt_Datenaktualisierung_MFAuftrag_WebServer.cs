/*
 * Adds an access-right check to the order module's web-server update step. The step creates
 * `CDatenaktualisierung_Zugangsrecht_Auftrag`, which creates
 * `CDownloadTaskWebServer_Zugangsrecht_Auftrag` with the step's reset flag. That task adds one
 * extra post field and creates `CWebServerDataXml_Zugangsrecht_Auftrag`, which derives the order
 * access information from the received access right. `MitZugangsrecht` returns true, so this step
 * always reports that an access right applies.
 */
using WebServerBase.Assistenten;
using JobBasedPrgBase.Assistent;
using JobBasedPrgBase.Datenaktualisierung;
using ObbeNex.Base;
using WebServerBase.Zugriffsrechte;
using ObbeNex.Download;
using WebServerBase.DownloadTask;
using WebServerBase;
using WebServerBase.WebServerDataXml;
using PlattformSpecific.Download;
using LibAuftrag.Pages;

namespace LibAuftrag.Datenaktualisierung
{
  #region CWebServerDataXml

  class CWebServerDataXml_Zugangsrecht_Auftrag : CWebServerDataXml_Zugangsrecht
  {
    #region CWebServerDataXml

    /// <summary>
    /// Order-specific access information, built once from the parsed access right.
    /// </summary>
    internal LibAuftrag.Base.CZugangsInformation_MobileAuftraege ZugangsInformation_MobileAuftraege;

    public CWebServerDataXml_Zugangsrecht_Auftrag(CDownloadTaskWebServer_Zugangsrecht_Auftrag _DownloadTask ) : base(_DownloadTask)
    {
      // The base constructor runs before this body, so `m_XmlZugangsrecht` is already set by the
      // time it is read here.
      ZugangsInformation_MobileAuftraege = new LibAuftrag.Base.CZugangsInformation_MobileAuftraege(m_XmlZugangsrecht.m_Zugangsrecht);
    }
    #endregion
  }

  #endregion

  #region CDownloadTask
  class CDownloadTaskWebServer_Zugangsrecht_Auftrag : CDownloadTaskWebServer_Zugangsrecht
  {
    #region CDownloadTask

    protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
    {
      // The base fields are added first. If the base fails, the method returns false without
      // adding the extra field.
      if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung)) { return false; }
      ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("T", "AUF");
      return true;
    }
    #endregion

    /// <summary>
    /// Makes the base task parse its response into the order-specific XML class, so
    /// `ZugangsInformation_MobileAuftraege` gets built.
    /// </summary>
    protected override CWebServerDataXml_Zugangsrecht CreateData_Zugangsrecht()
    {
      return new CWebServerDataXml_Zugangsrecht_Auftrag(this);
    }
  }
  #endregion

  #region CDatenaktualisierung

  class CDatenaktualisierung_Zugangsrecht_Auftrag : WebServerBase.Datenaktualisierung.CDatenaktualisierung_Zugangsrecht
  {
    #region CDatenaktualisierung

    /// <summary>
    /// Keeps the parent under its concrete type so `GetZugangsrecht` can call the web-server step's
    /// method directly.
    /// </summary>
    public CDatenaktualisierung_Zugangsrecht_Auftrag(CAssistentSchritt_Datenaktualisierung_MFAuftrag_WebServer _Parent) : base(_Parent) { m_Parent = _Parent; }
    private CAssistentSchritt_Datenaktualisierung_MFAuftrag_WebServer m_Parent;

    protected override CZugangsrechtCommonBase GetZugangsrecht()
    {
      return m_Parent.GetZugangsrecht();
    }
    protected override CDownloadTaskWebServer_Zugangsrecht CreateDownloadTask()
    {
      CDownloadTaskWebServer_Zugangsrecht_Auftrag Task = new CDownloadTaskWebServer_Zugangsrecht_Auftrag();
      // Copies this update's reset flag into the new task, so both run with the same reset mode.
      Task.bResetAll = m_bResetAll;
      return Task;
    }

    #endregion
  }
  #endregion

  class CAssistentSchritt_Datenaktualisierung_MFAuftrag_WebServer : CAssistentSchritt_Datenaktualisierung_JobBasedPrg_WebServer
  {
    #region CAssistentSchritt

    /// <summary>
    /// Typed reference to the main page, also passed to the base constructor.
    /// </summary>
    internal MainPageMFAutftrag m_MainPageMFAutftrag;

    public CAssistentSchritt_Datenaktualisierung_MFAuftrag_WebServer(MainPageMFAutftrag _MainPage, CAssistentMainPage_Aktualisierung Parent) : base(_MainPage, Parent)
    {
      m_MainPageMFAutftrag = _MainPage;
    }
    protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
    {
      return CInfoUeberMFAuftragDatenstand.Current;
    }
    public override bool MitZugangsrecht()
    {
      return true;
    }
    /// <summary>
    /// Connects this step to the order-specific access-right update above.
    /// </summary>
    protected override WebServerBase.Datenaktualisierung.CDatenaktualisierung_Zugangsrecht CreateDatenaktualisierung_Zugangsrecht()
    {
      return new CDatenaktualisierung_Zugangsrecht_Auftrag(this);
    }
    #endregion

  }

}
