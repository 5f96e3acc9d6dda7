using System.Collections.Generic;
using System.Threading;
using ObbeNex.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;

namespace PelbeRen.Datenaktualisierung
{
    /// <summary>
    /// An update step of the PelbeRen app that works on a local document itself
    /// (DoAktualisierungMain). When m_strDocumentLockObject names the document, the step runs only
    /// while no view edits that document, and views wait while the step runs.
    /// </summary>
    public abstract class CDatenaktualisierungBase_MFBase : CDatenaktualisierungBase
    {
        protected string m_strDocumentLockObject;

        static readonly Dictionary<string, SemaphoreSlim> m_DocumentLocks = new Dictionary<string, SemaphoreSlim>();

        /// <summary>The one lock of the document named Name (views and update steps share it).</summary>
        internal static SemaphoreSlim GetDocumentLock(string Name)
        {
            lock (m_DocumentLocks)
            {
                if (!m_DocumentLocks.TryGetValue(Name, out SemaphoreSlim Lock))
                    m_DocumentLocks[Name] = Lock = new SemaphoreSlim(1, 1);
                return Lock;
            }
        }

        public CDatenaktualisierungBase_MFBase(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        protected abstract CSuccessResult DoAktualisierungMain();

        protected override CSuccessResult DoAktualisierung()
        {
            if (string.IsNullOrEmpty(m_strDocumentLockObject))
                return DoAktualisierungMain();
            SemaphoreSlim Lock = GetDocumentLock(m_strDocumentLockObject);
            SetProgress(0, "Warte auf " + m_strDocumentLockObject);
            try
            {
                Lock.Wait(cancelTokenSource.Token);
            }
            catch (System.OperationCanceledException)
            {
                return CSuccessResult.Fehler("abgebrochen");
            }
            try
            {
                return DoAktualisierungMain();
            }
            finally
            {
                Lock.Release();
            }
        }
    }

    /// <summary>An update step of the PelbeRen app that fetches one answer with TTask.</summary>
    public abstract class CDatenaktualisierung_MFBase<TTask> : CDatenaktualisierung<TTask> where TTask : CDownloadTaskWebServer
    {
        public CDatenaktualisierung_MFBase(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }
    }
}
