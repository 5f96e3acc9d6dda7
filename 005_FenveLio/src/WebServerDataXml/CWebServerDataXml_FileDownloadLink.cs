/*
 * XML data for a download task. Its root gets a file download link result element in addition to
 * the base content.
 */
using System;
using ObbeNex.XMLHelper;
using WebServerBase.WebServerDataXml;
using FenveLio.XMLElement;
using ObbeNex.Download;
using PlattformSpecific.Download;

namespace FenveLio.WebServerDataXml
{
    //=========================================================
    class CWebServerDataXml_FileDownloadLink : CWebServerDataXml
    //---------------------------------------------------------
    {
        /// <summary>
        /// Added to the root on every load or save, so callers read the result from this field.
        /// </summary>
        public XMLElement_FileDownloadLink_Result m_XmlResult = new XMLElement_FileDownloadLink_Result();

        //-------------------------------------------------
        public CWebServerDataXml_FileDownloadLink(CDownloadTask _DownloadTask)
            : base(_DownloadTask)
        //-------------------------------------------------
        {
        }

        //-------------------------------------------------
        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        //-------------------------------------------------
        {
            // The base elements are added first, so the result element always follows them in the
            // root.
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlResult);
        }

    }
}
