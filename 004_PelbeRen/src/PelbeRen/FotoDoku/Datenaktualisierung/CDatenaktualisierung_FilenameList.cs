/*
 * Refresh steps that download a server file-name list and store it as a local document, with one
 * abstract base and three variants. The base runs the shared flow. It creates a download task from
 * the variant's command string, and when the task reports a modified result, it copies the
 * downloaded XML list into a new document of the variant's type and saves it synchronously. Each
 * variant supplies its label, command, direct-access flag, data-state info and network property.
 * Access is inverted: the step counts as permitted only when the direct-access flag is false, and
 * that same flag is reported as main access.
 */
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.DownloadTask;
using System.Threading.Tasks;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;
using ObbeNex.Base;
using WebServerBase.DownloadTask;


using ObbeNex.AlmeNo;
using ObbeNex.Download;
using PlattformSpecific;
using ObbeNex.Pages;

using ObbeNex.Controls;
using WebServerBase.Zugriffsrechte;


namespace PelbeRen.FotoDoku.Datenaktualisierung
{
  public abstract class CDatenaktualisierung_FilenameListBase : PelbeRen.Datenaktualisierung.CDatenaktualisierung_MFBase<PelbeRen.FotoDoku.DownloadTask.CDownloadTaskWebServer_FilenameListBase>
  {
    /// <summary>
    /// Must return a new document of the matching kind, because OnDataLoaded overwrites that
    /// document's file list and saves it.
    /// </summary>
    public abstract PelbeRen.FotoDoku.DocView.CDocument_FilenameListBase CreateDocument();
    public abstract string GetCommand();
    protected abstract bool HabeZugangsrecht_DirektZugang();
    protected abstract override WebServerBase.Datenaktualisierung.CDatenaktualisierungNetworkProperty GetNetwork();
    public CDatenaktualisierung_FilenameListBase(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
    {
    }


    #region Hook-Implementation

    /// <summary>
    /// An unmodified download returns OK without creating or saving a document. Otherwise the save
    /// result becomes the step's result.
    /// </summary>
    protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_FilenameListBase DownloadTask)
    {
      if (!DownloadTask.IsModified())
      {
        return CSuccessResult.OK();
      }
       
      CDocument_FilenameListBase doc = CreateDocument();
      // Only the file list is taken from the download. Everything else in the document is whatever
      // CreateDocument constructs.
      doc.m_XmlDateiliste = DownloadTask.m_WebServerDataXml_FilenameListBase.m_XmlDateiliste;
  
      Task<CSuccessResult> tz = doc.OnSaveDocument();
      // Wait blocks the calling thread until the save has finished, so the result is final when it
      // is returned.
      tz.Wait();
      return tz.Result;

    }

    protected override CDownloadTaskWebServer_FilenameListBase CreateDownloadTask()
    {
      // The command string selects which list the server returns. The refresh step passes itself
      // to the task.
      return new CDownloadTaskWebServer_FilenameListBase(GetCommand(), this);
    }

    /// <summary>
    /// Returning true makes the access checks below apply before the step starts.
    /// </summary>
    protected override bool NeedForStart_Zugangsrecht()
    {
      return true;
    }


    /// <summary>
    /// These two checks are complementary. If the direct-access flag is true, HabeZugangsrecht
    /// returns false and HabeHauptZugang returns true; if the flag is false, the reverse holds. A
    /// user with direct access therefore gets the main-access outcome rather than a list download.
    /// </summary>
    protected override bool HabeZugangsrecht()
    {
      return !HabeZugangsrecht_DirektZugang();
    }

    protected override bool HabeHauptZugang()
    {
      return HabeZugangsrecht_DirektZugang();
    }

    public override string GetStatus()
    {
      // Only the main-access-active status gets its own text here. Every other status uses the
      // base text.
      if (m_Status == T_DatenaktualisierungStatus.Nicht_ausgefuehrt_HauptZugangAktiv)
      {
        return "nicht ausgeführt da Hauptzugang aktiv";
      }
      else
      {
        return base.GetStatus();
      }
    }



    #endregion



  }

  /// <summary>
  /// Variant for the Wartungen list. Its access follows ZugangsInformation_Wartungen.m_MainZugang.
  /// </summary>
  public class CDatenaktualisierung_FilenameList_MFW : CDatenaktualisierung_FilenameListBase
  {

    public CDatenaktualisierung_FilenameList_MFW(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
    {
    }

    #region Hook Implementation

    public override CDocument_FilenameListBase CreateDocument()
    {
      return new CDocument_FilenameList_MFW();
    }

    public override string GetBezeichnung()
    {
      return "Wartungs-Namensliste";
    }

    public override string GetCommand()
    {
      return "XamFileNameListMFW";
    }

    protected override bool HabeZugangsrecht_DirektZugang()
    {
      return CZugangsrecht.Current.ZugangsInformation_Wartungen.m_MainZugang;
    }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberDatenstand.Current.m_PropFileNameListMFW;
    }

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungNetworkConfig.Current.m_Wartungsdateinamen;
    }



    #endregion
  }


  /// <summary>
  /// Variant for the project list. Its access follows ZugangsInformation_Projekte.m_MainZugang.
  /// </summary>
  public class CDatenaktualisierung_FilenameList_PRJ : CDatenaktualisierung_FilenameListBase
  {
    public CDatenaktualisierung_FilenameList_PRJ(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
    {
    }
    #region Hook Implementation

    public override CDocument_FilenameListBase CreateDocument()
    {
      return new CDocument_FilenameList_PRJ();
    }

    public override string GetBezeichnung()
    {
      return "Projekt-Namensliste";
    }

    public override string GetCommand()
    {
      return "XamFileNameListPRJ";
    }

    protected override bool HabeZugangsrecht_DirektZugang()
    {
      return CZugangsrecht.Current.ZugangsInformation_Projekte.m_MainZugang;
    }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberDatenstand.Current.m_PropFileNameListPRJ;
    }

    /// <summary>
    /// Delegates unchanged to the base, so the PRJ list is stored exactly like the other lists.
    /// </summary>
    protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_FilenameListBase DownloadTask)
    {
      return base.OnDataLoaded(DownloadTask);
    }

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungNetworkConfig.Current.m_Projektdateinamen;
    }



    #endregion

  }


  /// <summary>
  /// Variant for the repair list.
  /// </summary>
  public class CDatenaktualisierung_FilenameList_REP : CDatenaktualisierung_FilenameListBase
  {
    public CDatenaktualisierung_FilenameList_REP(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
    {
    }
    #region Hook Implementation

    public override CDocument_FilenameListBase CreateDocument()
    {
      return new CDocument_FilenameList_REP();
    }

    public override string GetBezeichnung()
    {
      return "Reparatur-Namensliste";
    }

    public override string GetCommand()
    {
      return "XamFileNameListREP";
    }

    protected override bool HabeZugangsrecht_DirektZugang()
    {
      // Unlike the other two variants, this one reads m_HabeZugangReparatur from the document
      // access information instead of a m_MainZugang flag.
      return CZugangsrecht.Current.ZugangsInformation_Dokument.m_HabeZugangReparatur;
    }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberDatenstand.Current.m_PropFileNameListREP;
    }
    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungNetworkConfig.Current.m_Reparaturendateinamen;
    }

    #endregion
  }
}
