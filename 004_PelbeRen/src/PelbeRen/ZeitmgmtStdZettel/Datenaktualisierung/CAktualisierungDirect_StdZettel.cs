/*
 * Synchronises the device's time sheets with the server in two steps. First each local sheet not
 * yet sent and each pending change is uploaded one at a time, and the outcome is written back into
 * the stored document. Then the server's list is downloaded and replaces the sheets marked as
 * coming from the server. The download step waits for the upload, so sheets just sent are already
 * marked as server sheets when the replacement drops them. Sheets that failed to send stay local
 * and survive the replacement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.DownloadTask;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;

namespace PelbeRen.ZeitmgmtStdZettel.Datenaktualisierung
{
    /// <summary>Time-sheet update: first the upload of new and changed sheets, then the download of the list.</summary>
    public class CAktualisierungDirect_StdZettel : CAktualisierungDirect
    {
        /// <summary>
        /// The order matters. Uploading first means a sheet sent in this run is marked as a server
        /// sheet before the download removes all server sheets and adds the server's list.
        /// </summary>
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var Upload = new CDatenaktualisierung_StdZettelUpdateAtServer(AssistentSchritt);
            var Download = new CDatenaktualisierung_StdZettel(AssistentSchritt);
            Download.m_ErstFortsetzenWennDieseBeendet.Add(Upload);
            Liste.Add(Upload);
            Liste.Add(Download);
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }

    /// <summary>
    /// Sends every new local sheet and every pending change. A sent new sheet counts as a server
    /// sheet from then on, a sent change is dropped; a refused one keeps the server's error text
    /// and stays pending.
    /// </summary>
    public class CDatenaktualisierung_StdZettelUpdateAtServer : CDatenaktualisierungBase
    {
        public CDatenaktualisierung_StdZettelUpdateAtServer(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetBezeichnung() { return "Stundenzettel senden"; }

        /// <summary>Sends one change; the result holds the server's error, or its warning as success text.</summary>
        protected virtual CSuccessResult Sende(XmlElementStdZettelUpdateAtServerItem Item)
        {
            // bResetAll is passed on from this update step, and the task is disposed even when a
            // step returns early.
            using (var DownloadTask = new CDownloadTaskWebServer_StdZettelUpdateAtServer(Item) { bResetAll = m_bResetAll })
            {
                Task<bool> Download = DownloadTask.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
                // Wait blocks until the request is done, so sheets are sent strictly one after
                // another in the loops of DoAktualisierung.
                Download.Wait();
                if (!Download.Result)
                    return CSuccessResult.Fehler(DownloadTask.m_Fehlermeldung);
                Task<CSuccessResult> Load = DownloadTask.LoadFromTempFileAsync();
                Load.Wait();
                if (!CSuccessResult.Success(Load.Result))
                    return Load.Result;
                var Result = DownloadTask.m_XmlData.m_Result;
                // The server answered but refused. An empty error text is replaced by a generic
                // one, so the pending change always carries a message.
                if (!Result.m_XmlSuccess.Value)
                    return CSuccessResult.Fehler(string.IsNullOrEmpty(Result.m_XmlFehler.Value) ? "vom Server abgelehnt" : Result.m_XmlFehler.Value);
                // Success, with the server's warning, if any, as the result text.
                return CSuccessResult.OK(Result.m_XmlWarnung.Value);
            }
        }

        protected override CSuccessResult DoAktualisierung()
        {
            var Doc = new CStdZettelDoc();
            // Without a stored file there are no local sheets or pending changes.
            if (!Doc.GetFile().Exists)
                return CSuccessResult.OK("nichts zu senden");
            CSuccessResult Res = Doc.OnOpenDocumentNow();
            if (!CSuccessResult.Success(Res))
                return Res;
            int Gesendet = 0, Fehler = 0;
            string LetzterFehler = "";
            // A new sheet is sent as an update without an old entry. The filtered list is copied
            // first, so changing the flag inside the loop does not affect what is iterated.
            foreach (var Neu in Doc.m_Data.GetList().Where(x => !x.m_XmlIstItemVomServer.Value).ToList())
            {
                CSuccessResult r = Sende(new XmlElementStdZettelUpdateAtServerItem(null, Neu));
                // Marking the sheet as a server sheet keeps it from being sent again and lets the
                // following download replace it with the server's copy.
                if (CSuccessResult.Success(r)) { Neu.m_XmlIstItemVomServer.Value = true; Gesendet++; }
                else { Fehler++; LetzterFehler = CSuccessResult.GetFehlermeldung(r); }
            }
            // The list is copied because a sent change is removed from it inside the loop.
            // Removing from the list being enumerated would make the enumerator throw.
            foreach (var Update in Doc.m_DataUpdateAtServer.GetList().ToList())
            {
                CSuccessResult r = Sende(Update);
                if (CSuccessResult.Success(r)) { Doc.m_DataUpdateAtServer.GetList().Remove(Update); Gesendet++; }
                else { Update.m_XmlFehlermeldungSyncServer.Value = LetzterFehler = CSuccessResult.GetFehlermeldung(r); Fehler++; }
            }
            // Saved after any attempt, failures included, because a failure stores its error text
            // in the pending change.
            if (Gesendet + Fehler > 0)
            {
                Res = Doc.OnSaveDocumentNow(Doc.m_Filename);
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            if (Fehler > 0)
                return CSuccessResult.Fehler(Fehler + " Einträge nicht gesendet: " + LetzterFehler);
            return CSuccessResult.OK(Gesendet + " gesendet");
        }
    }

    /// <summary>
    /// Fetches the sheets from the server; a changed list replaces the server sheets, while new
    /// local sheets not yet sent are kept.
    /// </summary>
    public class CDatenaktualisierung_StdZettel : CDatenaktualisierung<CDownloadTaskWebServer_StdZettel>
    {
        public CDatenaktualisierung_StdZettel(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetBezeichnung() { return "Stundenzettel"; }

        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropStdZettel; }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_StdZettel DownloadTask)
        {
            // When the server reports no change, the local file is neither read nor written.
            if (!DownloadTask.m_Data.m_XmlZeitliste_Modified.Value)
                return CSuccessResult.OK("aktuell");
            var Doc = new CStdZettelDoc();
            // Without a file the document starts empty, and the server list becomes its whole
            // content.
            if (Doc.GetFile().Exists)
            {
                CSuccessResult Res = Doc.OnOpenDocumentNow();
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            List<XmlElementStdZettelItem> Liste = Doc.m_Data.GetList();
            // Every server sheet is dropped; local sheets not yet sent keep their place. The
            // downloaded sheets are then marked and appended.
            Liste.RemoveAll(x => x.m_XmlIstItemVomServer.Value);
            foreach (var Item in DownloadTask.m_XmlListe.GetList())
            {
                Item.m_XmlIstItemVomServer.Value = true;
                Liste.Add(Item);
            }
            return Doc.OnSaveDocumentNow(Doc.m_Filename);
        }
    }
}
