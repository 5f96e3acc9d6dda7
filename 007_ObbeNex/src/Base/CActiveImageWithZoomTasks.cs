using System.Collections.Generic;
using System.Threading;

namespace ObbeNex.Base
{
    /// <summary>
    /// Keeps the cancellation sources of the image loads that ImageWithZoom controls have running,
    /// so a closing page can stop them all at once.
    /// </summary>
    public static class CActiveImageWithZoomTasks
    {
        static readonly List<CancellationTokenSource> m_Active = new List<CancellationTokenSource>();

        public static CancellationTokenSource Register()
        {
            var cts = new CancellationTokenSource();
            lock (m_Active) m_Active.Add(cts);
            return cts;
        }

        public static void Unregister(CancellationTokenSource cts)
        {
            lock (m_Active) m_Active.Remove(cts);
        }

        public static void CancelImageLoading()
        {
            lock (m_Active)
            {
                foreach (var cts in m_Active) cts.Cancel();
                m_Active.Clear();
            }
        }
    }
}
