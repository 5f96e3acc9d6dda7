using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;

namespace ObbeNex.Download
{
    /// <summary>
    /// Receives the progress of a transfer (percent and a short text).
    /// </summary>
    public interface ISetProgress
    {
        void SetProgress(int Prozent, string HinweisText);
    }

    /// <summary>
    /// One transfer with the server. DoDownloadToTempFileAsync sends the task's own request and
    /// keeps the answer in a temp file, which LoadFromTempFileAsync then evaluates; DoDownloadAsync
    /// fetches a plain link into a file. Dispose removes the temp file.
    /// </summary>
    public class CDownloadTask : IDisposable
    {
        /// <summary>Asks the server for all data again, ignoring what the device already has.</summary>
        public bool bResetAll;

        /// <summary>Why the last transfer failed (empty after a success).</summary>
        public string m_Fehlermeldung = "";

        /// <summary>The answer of the last DoDownloadToTempFileAsync.</summary>
        protected MFFSFile m_TempFile;

        /// <summary>The address of the task's request; Url is what the caller passed.</summary>
        protected virtual string GetRequestUrl(string Url)
        {
            return Url;
        }

        /// <summary>The request body; null sends a GET. False stops the transfer with Fehlermeldung.</summary>
        protected virtual bool CreateHttpContent(out HttpContent Content, ref string Fehlermeldung)
        {
            Content = null;
            return true;
        }

        /// <summary>
        /// Evaluates the answer in the temp file; this base only checks that one was received.
        /// </summary>
        public virtual Task<CSuccessResult> LoadFromTempFileAsync()
        {
            if (m_TempFile == null || !m_TempFile.Exists)
                return Task.FromResult(CSuccessResult.Fehler(string.IsNullOrEmpty(m_Fehlermeldung) ? "keine Daten vom Server" : m_Fehlermeldung));
            return Task.FromResult(CSuccessResult.OK());
        }

        public async Task<bool> DoDownloadToTempFileAsync(string Url, string ZertifikatFingerabdruck, CancellationToken Token, ISetProgress Progress)
        {
            DeleteTempFile();
            string Fehlermeldung = "";
            if (!CreateHttpContent(out HttpContent Content, ref Fehlermeldung))
            {
                m_Fehlermeldung = string.IsNullOrEmpty(Fehlermeldung) ? "Anfrage konnte nicht erstellt werden" : Fehlermeldung;
                return false;
            }
            CTempFileHelper.CreateTempFile("tmp", MFFSFileSystem.Current.Temp, out string TempName, out MFFSFile TempFile);
            m_TempFile = TempFile;
            bool bOk = await DownloadToFileAsync(GetRequestUrl(Url), Content, ZertifikatFingerabdruck, TempFile, Token, Progress).ConfigureAwait(false);
            if (!bOk)
                DeleteTempFile();
            return bOk;
        }

        /// <summary>Fetches Url (a plain link, GET) into the file TempFileName of the app data folder SubDir.</summary>
        public Task<bool> DoDownloadAsync(string Url, string ZertifikatFingerabdruck, string SubDir, string TempFileName, CancellationToken Token, ISetProgress Progress)
        {
            MFFSFile File = MFFSFileSystem.Current.AppData.CreateSubdirectory(SubDir).CreateFile(TempFileName);
            return DownloadToFileAsync(Url, null, ZertifikatFingerabdruck, File, Token, Progress);
        }

        async Task<bool> DownloadToFileAsync(string Url, HttpContent Content, string ZertifikatFingerabdruck, MFFSFile File, CancellationToken Token, ISetProgress Progress)
        {
            CSuccessResult Result;
            try
            {
                using (Content)
                using (Stream Ziel = File.OpenWrite())
                {
                    Result = await CDownloadImmediate.DownloadAsync(Url, Content, ZertifikatFingerabdruck, Ziel, Token, Progress).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) when (Token.IsCancellationRequested)
            {
                Result = CSuccessResult.Fehler("abgebrochen");
            }
            catch (Exception e)
            {
                Result = CSuccessResult.Fehler("Keine Verbindung zu " + Url, e.GetBaseException());
            }
            m_Fehlermeldung = CSuccessResult.Success(Result) ? "" : CSuccessResult.GetFehlermeldung(Result);
            if (!CSuccessResult.Success(Result))
                File.DeleteIfExists();
            return CSuccessResult.Success(Result);
        }

        void DeleteTempFile()
        {
            m_TempFile?.DeleteIfExists();
            m_TempFile = null;
        }

        public void Dispose()
        {
            DeleteTempFile();
        }
    }
}
