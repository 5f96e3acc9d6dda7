/*
 * Downloads order pictures and PDF files from the PC. `XMLElement_FileDownloadLink_PictResult`
 * describes a result carrying a URL and a `SrcIsOlder` flag, and
 * `CWebServerDataXml_FileDownloadLink_Pict` adds it to the response root.
 * `CDownloadTaskWebServer_PictContent` requests one file and, if a local copy exists, sends its
 * UTC write timestamp. `CDatenaktualisierung_Files_Bulk_Pictures` fetches files in batches into
 * `m_SubDir` under names from `ConvertLinkNameToLokalName`. The check-only variant sends
 * `checkonly` and records the names whose mobile copy is older instead of acting on them.
 */
using PelbeRen.ZeitmgmtBase.Datenaktualisierung;
using ObbeNex;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PlattformSpecific.Download;
using System;
using System.Collections.Generic;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.Datenaktualisierung
{
  #region  CWebServerDataXml
  public class XMLElement_FileDownloadLink_PictResult : XmlElementComplexData
  {
    const string XMLName_Result = "Result";
    const string XMLName_URL = "URL";
    const string XMLName_SrcIsOlder = "SrcIsOlder";

    public XmlElementDataValueString m_XmlURL = new XmlElementDataValueString(XMLName_URL);
    /// <summary>
    /// Defaults to false when the element is not in the response.
    /// </summary>
    public XmlElementDataValueBoolean m_XmlSrcIsOlder = new XmlElementDataValueBoolean(XMLName_SrcIsOlder, false);

    public XMLElement_FileDownloadLink_PictResult() : base(XMLName_Result)
    {
    }

    /// <summary>
    /// Both elements are added regardless of `bSave` and `Version`, so load and save use the same
    /// layout.
    /// </summary>
    protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
    {
      AddXmlElement(m_XmlURL);
      AddXmlElement(m_XmlSrcIsOlder);
    }
  }

  public class CWebServerDataXml_FileDownloadLink_Pict : CWebServerDataXml
  {
    #region CWebServerDataXml

    public XMLElement_FileDownloadLink_PictResult m_XmlResult = new XMLElement_FileDownloadLink_PictResult();

    public CWebServerDataXml_FileDownloadLink_Pict(CDownloadTask _DownloadTask) : base(_DownloadTask)
    {
    }
    /// <summary>
    /// The base root components are added first, then the result element.
    /// </summary>
    public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
    {
      base.UpdateRootComponents(Root, bSave, Version);
      Root.AddXmlElement(m_XmlResult);
    }
    #endregion
  }
  #endregion

  #region CDownloadTaskWebServer_PictContent

  /// <summary>
  /// Lädt ein Bild bzw. eine PDF-Datei vom PC
  /// </summary>
  public class CDownloadTaskWebServer_PictContent : CDownloadTaskWebServer_XmlDoc
  {
    #region CDownloadTask

    /// <summary>
    /// Chains with an empty file name, so `m_Filename` must be set before the task posts.
    /// </summary>
    public CDownloadTaskWebServer_PictContent() : this("")
    {
    }
    /// <summary>
    /// _Filename ist der Name der zu ladenden Datei
    /// </summary>
    /// <param name="_Filename"></param>
    public CDownloadTaskWebServer_PictContent(string _Filename)
    {
      m_Filename = _Filename;
      m_Data = null;
    }

    public string m_Filename;
    public CWebServerDataXml_FileDownloadLink_Pict m_Data;

    /// <summary>
    /// Created lazily on first use. Later calls return the same instance, so `m_Data` is the object
    /// the response is read into.
    /// </summary>
    protected override CWebServerDataXml GetData()
    {
      if (m_Data == null)
      {
        m_Data = new CWebServerDataXml_FileDownloadLink_Pict(this);
      }
      return m_Data;
    }
    protected override string GetCommand()
    {
      return "XamPictAuftr";
    }

    protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
    {
      if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung)) { return false; }
      ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("file", m_Filename);

      // Builds the local path from the same subdirectory and name conversion the bulk step uses.
      // The timestamp therefore refers to the file the bulk step writes.
      MFFSFile File = MFFSFileSystem.Current.AppData.CreateSubdirectory(m_SubDir).CreateFile(CDatenaktualisierungAuftrag_DateiContent_Picture.ConvertLinkNameToLokalName(m_Filename));
      // With no local copy, no `zeitstempel` field is posted at all.
      if (File.Exists)
      {
        ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("zeitstempel", XmlElementDataValueZeitstempel.GetZeitstempelAsString(File.GetLastWriteTimeUTC()));
      }
      return true;
    }
    #endregion

    /// <summary>
    /// Shared subdirectory for single and bulk picture downloads.
    /// </summary>
    public const string m_SubDir = "PDFAndPictures";

  }
  #endregion


  /// <summary>
  /// Kopiert Bilder und PDF-Dateien vom PC
  /// </summary>
  public class CDatenaktualisierung_Files_Bulk_Pictures : CDatenaktualisierung_Files_Bulk
  {
    #region CDatenaktualisierung

    /// <summary>
    /// Used only in the display name: 3 gives `Bilder/PDF Teil 3`.
    /// </summary>
    private int m_nLfdNr;

    public CDatenaktualisierung_Files_Bulk_Pictures(CAssistentSchritt_DatenaktualisierungBase _Parent, List<string> _Dateinamen, int _nSendeGemeinsam, int _nLfdNr) : base(_Parent, _Dateinamen, _nSendeGemeinsam) { m_nLfdNr = _nLfdNr; }
    public const string Command = "XamPictAuftrBulk";


    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberMFAuftragDatenstand.Current.m_PropPictures;
    }
    public override string GetCommand() { return Command; }

    public override string GetBezeichnung() { return string.Format("Bilder/PDF Teil {0}", m_nLfdNr); }

    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Pictures_PDF_Formulare;
    }
    /// <summary>
    /// Returns false, so this step does not require the access-right step before it starts.
    /// </summary>
    protected override bool NeedForStart_Zugangsrecht()
    {
      return false;
    }
    protected override bool HabeZugangsrecht()
    {
      return true;
    }

    /// <summary>
    /// Every file goes to the same subdirectory, whatever its name.
    /// </summary>
    public override string GetSubDir(string DestFilename)
    {
      return CDownloadTaskWebServer_PictContent.m_SubDir;
    }
    public override string GetExtension(string DestFilename)
    {
      return CFileHelper.GetExtension(DestFilename);
    }
    /// <summary>
    /// The extension argument is ignored. The local name comes only from the link-name conversion.
    /// </summary>
    public override string GetLocalFileName(string DestFilename, string Extension)
    {
      return CDatenaktualisierungAuftrag_DateiContent_Picture.ConvertLinkNameToLokalName(DestFilename);
    }
    #endregion

  }
  #region CDownloadTaskWebServer_Files_Bulk_Pictures_CheckFiles
  public class CDownloadTaskWebServer_Files_Bulk_Pictures_CheckFiles : CDownloadTaskWebServer_Files_Bulk
  {
    #region test

    public CDownloadTaskWebServer_Files_Bulk_Pictures_CheckFiles(CDatenaktualisierung_Files_Bulk _Datenaktualisierung_Files_Bulk) : base(_Datenaktualisierung_Files_Bulk) { }

    /// <summary>
    /// Posts `checkonly` as true after the base fields, unless the base has already failed.
    /// </summary>
    protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
    {
      if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung)) { return false; }
      HttpPostDataEntityArray.AddPostData("checkonly", true);
      return true;
    }
    #endregion
  }
  #endregion

  public class CDatenaktualisierung_Files_Bulk_Pictures_CheckFiles : CDatenaktualisierung_Files_Bulk_Pictures
  {
    #region test

    /// <summary>
    /// All names go in one batch (the batch size equals the name count) with sequence number 0. A
    /// null list throws while these arguments are evaluated.
    /// </summary>
    public CDatenaktualisierung_Files_Bulk_Pictures_CheckFiles(CAssistentSchritt_DatenaktualisierungBase _Parent, List<string> _Dateinamen) : base(_Parent, _Dateinamen, _Dateinamen.Count, 0) { }
    /// <summary>
    /// Uses the check-only task in place of the normal bulk download task.
    /// </summary>
    protected override CDownloadTaskWebServer_Files_Bulk CreateDownloadTask()
    {
      return new CDownloadTaskWebServer_Files_Bulk_Pictures_CheckFiles(this);
    }

    /// <summary>
    /// Filled by `OnMobilIsOlder` during the run and read by callers afterwards.
    /// </summary>
    internal List<string> m_MobilIsOlder = new List<string>();
    /// <summary>
    /// Exposes `DoAktualisierung` so a caller can run the check directly and then read
    /// `m_MobilIsOlder`.
    /// </summary>
    public CSuccessResult DoAktualisierungNow()
    {
      return DoAktualisierung();
    }

    /// <summary>
    /// Records the file name and returns true. The reader and `NichtSynchronisiert` are left
    /// untouched.
    /// </summary>
    protected override bool OnMobilIsOlder(System.IO.BinaryReader Reader, string Dateiname, List<(string, CSuccessResult)> NichtSynchronisiert)
    {
      m_MobilIsOlder.Add(Dateiname);
      return true;
    }
    #endregion
  }
}
