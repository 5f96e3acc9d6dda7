/*
 * Web-server download task that differs from its base only in the command string it sends.
 */
using WebServerBase.DownloadTask;

namespace FenveLio.DownloadTask
{
    //=========================================================
    public class CDownloadTaskWebServer_MobilKonverterZugangDone : CDownloadTaskWebServer
    //---------------------------------------------------------
    {
        //-------------------------------------------------
        protected override string GetCommand()
        //-------------------------------------------------
        {
            // Fixed command name that identifies this request.
            return "XamMobilKonverterZugangDone";
        }

    }
}
