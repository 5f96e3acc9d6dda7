/*
 * Server data container for the call list: the call-entry array is registered on the XML root
 * alongside the base components, for both loading and saving.
 */
using PelbeRen.Anrufmonitor.XMLElement;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using System;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.Anrufmonitor.WebServerDataXml
{
	public class CWebServerDataXml_Anrufe : CWebServerDataXml
    {
		public XmlElementAnrufItemArray m_Anrufe = new XmlElementAnrufItemArray();

        public CWebServerDataXml_Anrufe(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            // Added after the base components, so its element follows theirs in the root.
            Root.AddXmlElement(m_Anrufe);
        }
    }
}
