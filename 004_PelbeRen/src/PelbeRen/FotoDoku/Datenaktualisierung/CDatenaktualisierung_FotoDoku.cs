/*
 * Uploads each entry of the local photo-documentation file to the server and records a sync status
 * on the entry. DoAktualisierungMain opens the file if it exists and walks the entries. Entries
 * with status 1 are skipped, and the others go through DoUpload. DoUpload splits an entry's single
 * items into chunks, gets a server ID with a create request, sends one add request per chunk, and
 * then sends a done request. A failure sets status 2 with the message, and a success clears the
 * message and sets status 1. The document is saved only when some entry changed, and the first
 * collected error becomes the overall result.
 */
using PlattformSpecific;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Datenaktualisierung;
using PelbeRen.FotoDoku.DownloadTask;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.XmlElement;
using ObbeNex.XMLHelper;
using WebServerBase.DownloadTask;
using ObbeNex.AlmeNo;
using System.Linq;
using ObbeNex.Pages;
using ObbeNex.Controls;

namespace PelbeRen.FotoDoku.Datenaktualisierung
{
  public class CDatenaktualisierung_FotoDoku : CDatenaktualisierungBase_MFBase
  {
    /// <summary>
    /// Messages collect here across every entry of a run; only the first is reported at the end.
    /// CountGesamt goes up once for each entry visited, skipped ones included.
    /// </summary>
    List<string> ListeMitFehlern = new List<string>();
    uint CountGesamt = 0;

    public CDatenaktualisierung_FotoDoku(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
    {
      m_strDocumentLockObject = "Foto-Dokumentation";
    }

    public override string GetBezeichnung()
    {
      return "Fotodokumentation";
    }
    /// <summary>
    /// An item may join the current chunk unless that chunk's last item carries a photo or a sound
    /// recording. As a result, each chunk holds at most one media item, and only as its last entry.
    /// For example, text, text, photo, text, sound, photo is split as [text, text, photo], [text,
    /// sound], [photo].
    /// </summary>
    private static bool CanAddForSync(List<XmlElement_FotoDoku_SingleItem> SyncArray, XmlElement_FotoDoku_SingleItem Item)
    {
      if (SyncArray.Count == 0) return true;
      XmlElement_FotoDoku_SingleItem LastItem = SyncArray[SyncArray.Count - 1];
      if (LastItem.HasFoto) return false;
      if (LastItem.HasSoundRecord) return false;
      return true;
    }




    /// <summary>
    /// Returns false when the entry already has status 2 with the same message. That leaves the
    /// document unchanged, so a repeated identical failure does not force a save. Any other case
    /// writes status 2 with the new message and returns true.
    /// </summary>
    bool ChangeFehlermeldung(XmlElement_FotoDokuItem Item, string Fehlermeldung)
    {
      if (Item.m_XmlStatusSync.Value == 2 && Item.m_XmlSyncFehlermeldung.Value.CompareTo(Fehlermeldung) == 0)
      {
        return false;
      }
      else
      {
        Item.m_XmlStatusSync.Value = 2;
        Item.m_XmlSyncFehlermeldung.Value = Fehlermeldung;
        return true;
      }

    }

    /// <summary>
    /// Runs the request as two synchronous steps: download into a temp file, then load from it. A
    /// failed download returns null with an empty message. A failed load returns null with the
    /// loader's message. Any exception is swallowed and reported with a generic message. Success
    /// returns the task's ID.
    /// </summary>
    string StarteFotoDokuTask(XmlElement_FotoDokuItem Item, CDownloadTaskWebServer_FotoDokuBase DownloadTask, out string Fehlermeldung)
    {
      Fehlermeldung = "";
      try
      {
        Task<bool> cx = (DownloadTask).DoDownloadToTempFileAsync((CDownloadTaskWebServer.GetUrl(GetUrl())), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
        cx.Wait();
        if (!cx.Result)
        {
          return null;
        }
        Task<CSuccessResult> ez = DownloadTask.LoadFromTempFileAsync();
        ez.Wait();
        if (!CSuccessResult.Success(ez.Result))
        {
          Fehlermeldung = (CSuccessResult.GetFehlermeldung(ez.Result));
          return null;
        }
        return DownloadTask.GetID();
      }
      catch (Exception)
      { }
      Fehlermeldung = ("unbekannter Fehler in StarteFotoDokuTask");
      return null;
    }

    string StarteFotoDoku(XmlElement_FotoDokuItem Item, XmlElement_ZielInfo XmlZielInfo, out string Fehlermeldung)
    {
      // The using block disposes each request task once its single call has completed.
      using (var kx = new CDownloadTaskWebServer_FotoDoku_Create(XmlZielInfo))
      {
        return StarteFotoDokuTask(Item, kx, out Fehlermeldung);
      }
    }
    string AddFotoDoku(XmlElement_FotoDokuItem Item, string ID, XmlElement_ReSyncVonPC_FotoDokuItem PCItem, out string Fehlermeldung)
    {
      using (var vx = new CDownloadTaskWebServer_FotoDoku_Add(ID, PCItem))
      {
        return StarteFotoDokuTask(Item, vx, out Fehlermeldung);
      }
    }


    string DoneFotoDoku(XmlElement_FotoDokuItem Item, string ID, out string Fehlermeldung)
    {
      using (var hx = new CDownloadTaskWebServer_FotoDoku_Done(ID))
      {
        return StarteFotoDokuTask(Item, hx, out Fehlermeldung);
      }
    }

    protected CSuccessResult DoUpload(string ZusatzProgress, XmlElement_FotoDokuItem Item)
    {
      // Rejects an entry that has no target data or no items before anything is sent to the
      // server.
      if (!Item.m_XmlZielInfo.HasData())
      {
        return CSuccessResult.Fehler("Kunde/Projekt/etc. nicht zugeordnet.");
      }

      if (Item.m_XmlSingleItemArray.GetList().Count == 0)
      {
        return CSuccessResult.Fehler("keine Bilder/Notizen enthalten.");
      }

      string ReturnValue;

      // The list starts with one empty chunk. CanAddForSync accepts any item into an empty chunk,
      // so the first item always lands there.
      List<List<XmlElement_FotoDoku_SingleItem>> SyncArray = new List<List<XmlElement_FotoDoku_SingleItem>>();
      SyncArray.Add(new List<XmlElement_FotoDoku_SingleItem>());
      foreach (XmlElement_FotoDoku_SingleItem z in Item.m_XmlSingleItemArray.GetList())
      {
        List<XmlElement_FotoDoku_SingleItem> SyncArrayLetzterAbschnitt = SyncArray[SyncArray.Count - 1];
        if (!CanAddForSync(SyncArrayLetzterAbschnitt, z))
        {
          SyncArrayLetzterAbschnitt = new List<XmlElement_FotoDoku_SingleItem>();
          SyncArray.Add(SyncArrayLetzterAbschnitt);
        }
        SyncArrayLetzterAbschnitt.Add(z);
      }


      // The create request sits outside the try block. Its failure is reported through the null ID
      // and message rather than an exception.
      string ServerID = StarteFotoDoku(Item, Item.m_XmlZielInfo, out ReturnValue);
      if (ServerID == null)
      {
        return CSuccessResult.Fehler("Starte Upload FotoDoku fehlgeschlagen\n" + ReturnValue);
      }
      SetProgress(0, ZusatzProgress + ": Starte Upload");
      try
      {
        for (int r = 0; r < SyncArray.Count; r++)
        {
          List<XmlElement_FotoDoku_SingleItem> x = SyncArray[r];

          XmlElement_ReSyncVonPC_FotoDokuItem NewItem_Add = new XmlElement_ReSyncVonPC_FotoDokuItem("IT");
          foreach (XmlElement_FotoDoku_SingleItem z in x)
          {
            XmlElement_ReSyncVonPC_FotoDoku_SingleItem PostItem = new XmlElement_ReSyncVonPC_FotoDoku_SingleItem();
            NewItem_Add.m_XmlSingleItemArray.GetList().Add(PostItem);

            if (z.HasFoto)
            {
              string FileImageContentBase64, BildType;

              // The image is re-rendered through ImageWithZoom when the mode is Nicht_kleiner or
              // the item has markings. Otherwise the stored file is sent as it is.
              if (!(((CFotoDokuOptions.Current.m_Local.m_Mode == T_FotoDokuOption_Mode.Nicht_kleiner)
              || z.m_Markierungen.Count > 0) ?
                  ImageWithZoom.GetImageMitMarkierungAsBase64(z.m_Markierungen, z.m_ImageFilename, CFotoDokuOptions.Current, out FileImageContentBase64, out BildType)
                  :
                  CFileHelper.GetFileContentAsBase64(z.m_ImageFilename, out FileImageContentBase64, out BildType)))
              {
                // Returning here skips the done request for this server ID.
                return CSuccessResult.Fehler("Es konnten nicht alle Bilder nach Base64 konvertiert werden.");
              }
              PostItem.m_XmlFotoDirektBase64.Value = FileImageContentBase64;
              PostItem.m_XmlFotoDirektBase64Type.Value = BildType;
            }
            if (z.HasSoundRecord)
            {
              string SoundContentBase64, SoundContentFileExt;
              if (!CFileHelper.GetFileContentAsBase64(z.m_SoundFilename, out SoundContentBase64, out SoundContentFileExt))
              {
                return CSuccessResult.Fehler("Es konnten nicht alle Tonaufnahmen nach Base64 konvertiert werden.");
              }
              PostItem.m_XmlSoundRecordFileBase64.Value = SoundContentBase64;
              PostItem.m_XmlSoundRecordFileBase64Type.Value = SoundContentFileExt;
            }
            PostItem.m_XmlSingleText.Value = z.m_XmlSingleText.Value;

          }


          // Progress text combines the entry counter from the caller with the chunk counter, for
          // example "2 / 5: Upload Datenabschnitt 1 / 3".
          SetProgress(0, ZusatzProgress + string.Format(": Upload Datenabschnitt {0} / {1}", r + 1, SyncArray.Count));

          if (AddFotoDoku(Item, ServerID, NewItem_Add, out ReturnValue) == null)
          {
            return CSuccessResult.Fehler("AddFotoDoku fehlgeschlagen\n" + ReturnValue);
          }
        }
      }
      catch (Exception ex)
      {
        // Exceptions from the Base64 conversion or from an add request end the upload here, and no
        // done request is sent.
        return CSuccessResult.Fehler("AddFotoDoku fehlgeschlagen\n" + ex.Message);
      }
      // Done is sent only after every chunk was added without an exception.
      if (DoneFotoDoku(Item, ServerID, out ReturnValue) == null)
      {
        return CSuccessResult.Fehler("DoneFotoDoku fehlgeschlagen\n" + ReturnValue);
      }

      return CSuccessResult.OK();
    }
    protected bool DoAktualisierung_NoLock(string ZusatzProgress, XmlElement_FotoDokuItem Item)
    {
      CountGesamt++;
      // Status 1 marks an entry that was already synchronised. Returning false counts it as
      // unchanged.
      if (Item.m_XmlStatusSync.Value == 1)
      {
        return false;
      }
      CSuccessResult x = DoUpload(ZusatzProgress, Item);
      if (!CSuccessResult.Success(x))
      {
        ListeMitFehlern.Add(CSuccessResult.GetFehlermeldung(x));
        // Returns whether the stored error actually changed, which decides whether the caller
        // saves.
        return ChangeFehlermeldung(Item, CSuccessResult.GetFehlermeldung(x));
      }
      else
      {

        // A success clears any earlier error and always counts as a change.
        Item.m_XmlSyncFehlermeldung.Value = "";
        Item.m_XmlStatusSync.Value = 1;
        return true;
      }


    }
    protected CSuccessResult DoAktualisierung_NoLock(CFotoDokuDoc Doc)
    {
      bool AenderungGemacht = false;

      for (int r = 0; r < Doc.m_FotoDoku.GetList().Count; r++)
      {

        XmlElement_FotoDokuItem z = Doc.m_FotoDoku.GetList()[r];

        // For example, the third of seven entries gets "3 / 7".
        string ZusatzProgress = string.Format("{0} / {1}", r + 1, Doc.m_FotoDoku.GetList().Count);

        if (DoAktualisierung_NoLock(ZusatzProgress, z))
        {
          AenderungGemacht = true;
        }
      }


      // The document is saved only if at least one entry's status or message changed. A failed
      // save is returned before any upload errors.
      if (AenderungGemacht)
      {
        Task<CSuccessResult> tz = Doc.OnSaveDocument();
        tz.Wait();
        if (!CSuccessResult.Success(tz.Result))
        {
          return tz.Result;
        }
      }
      // Even after a successful save, any failed entry makes the whole step fail, reporting only
      // the first message.
      if (ListeMitFehlern.Count > 0)
      {
        return CSuccessResult.Fehler("Es wurden nicht alle Foto-Doku's synchronisiert.\nErster Fehler:\n" + ListeMitFehlern[0]);
      }
      return CSuccessResult.OK();
    }

    #region Datenaktualisierungs-Hooks





    protected override CSuccessResult DoAktualisierungMain()
    {
      CFotoDokuDoc Doc = new CFotoDokuDoc();
      // A missing local file means there is nothing to upload, so the step counts as successful.
      if (!Doc.GetFile().Exists)
      {
        return CSuccessResult.OK();
      }

      SetProgress(0, "Lade Fotodoku");

      Task<CSuccessResult> tz = Doc.OnOpenDocument();
      tz.Wait();
      if (!CSuccessResult.Success(tz.Result))
      {
        return tz.Result;
      }
      return DoAktualisierung_NoLock(Doc);
    }



    protected override CDatenaktualisierungNetworkProperty GetNetwork()
    {
      return CDatenaktualisierungNetworkConfig.Current.m_FotoDoku;
    }

    protected override bool HabeZugangsrecht()
    {
      // Unlike the file-list steps, this step needs no access right.
      return true;
    }

    protected override bool CanStartTaskNow()
    {
      return base.CanStartTaskNow();
    }

    protected override CDatenstandInfo GetDatenstandInfo()
    {
      return CInfoUeberDatenstand.Current.m_PropFotoDoku;
    }





    #endregion

  }


}
