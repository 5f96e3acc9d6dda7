/*
 * Base class for web-server downloads of an XML document. It can add the local document file's
 * last write time, in UTC, as a post field of the request.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PlattformSpecific.Download;
using WebServerBase.DownloadTask;

namespace FenveLio.DownloadTask
{
    //=========================================================
    public abstract class CDownloadTaskWebServer_MitDocZeitstempel : CDownloadTaskWebServer_XmlDoc
    //---------------------------------------------------------
    {
        protected CDownloadTaskWebServer_MitDocZeitstempel()
        {
        }

        //-------------------------------------------------
        protected void AddUTCZeitstempel(CSimpleOnlyDataDocument Doc, CHttpPostDataEntityArray HttpPostDataEntityArray, bool bResetAll, string TagName = "Zeitstempel")
        //-------------------------------------------------
        {
            // A missing document or a full reset sends no timestamp, so the request then carries
            // no local state at all.
            if (Doc == null)
            {
                return;
            }
            if (bResetAll == true)
            {
                return;
            }
            MFFSFile ZDefaultFile = Doc.GetFile();
            if (ZDefaultFile != null)
            {
                // The field is added only when the file exists. The time is formatted by
                // XmlElementDataValueZeitstempel and sent under TagName, which defaults to
                // "Zeitstempel".
                if (ZDefaultFile.Exists == true)
                {
                    HttpPostDataEntityArray.AddPostData(TagName, XmlElementDataValueZeitstempel.GetZeitstempelAsString(ZDefaultFile.GetLastWriteTimeUTC()));
                }
            }
        }
    }
}
