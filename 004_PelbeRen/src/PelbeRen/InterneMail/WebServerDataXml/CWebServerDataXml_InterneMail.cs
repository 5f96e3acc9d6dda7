/*
 * Describes the internal-mail data exchanged with the web server. After the base components, the
 * root receives the mail array, two string lists of GUIDs under EuG and GuG, and a timestamp list
 * under ZA, in that order.
 */
using System;
using WebServerBase.WebServerDataXml;
using ObbeNex.Download;
using ObbeNex.XMLHelper;

using PelbeRen.InterneMail.XMLElement;

namespace PelbeRen.InterneMail.WebServerDataXml
{
    public class CWebServerDataXml_InterneMail : CWebServerDataXml
    {
        public XmlElementInterneMailItemArray m_InterneMails = new XmlElementInterneMailItemArray();
        /// <summary>
        /// Both GUID lists use "Guid" as the element name for each entry, and the timestamp list
        /// uses "Timestamp".
        /// </summary>
        public XmlElementValueList_String m_XmlGuidEmpfangenUndGelesen = new XmlElementValueList_String("EuG", "Guid");
        public XmlElementValueList_String m_XmlGuidGesendetUndGelesen = new XmlElementValueList_String("GuG", "Guid");
        public XmlElementValueList_Zeitstempel m_XmlGesendetUndGelesenZeitstempel = new XmlElementValueList_Zeitstempel("ZA", "Timestamp");


        public CWebServerDataXml_InterneMail(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);

            Root.AddXmlElement(m_InterneMails);
            Root.AddXmlElement(m_XmlGuidEmpfangenUndGelesen);
            Root.AddXmlElement(m_XmlGuidGesendetUndGelesen);
            Root.AddXmlElement(m_XmlGesendetUndGelesenZeitstempel);
        }
    }
}
