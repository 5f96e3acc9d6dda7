/*
 * Reads the server's answer for one absence month. After the base root components, the absence
 * list is registered under the root, so loading an answer fills m_XmlAbwesenheitenDoc, which the
 * content step hands to a month document.
 */
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.Abwesenheiten.XMLElement;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.Abwesenheiten.WebServerDataXml
{
    /// <summary>
    /// The server's answer with the absences of one month file.
    /// </summary>
    public class CWebServerDataXml_Abwesenheiten : CWebServerDataXml
    {
        public XmlElementAbwesenheitenDoc m_XmlAbwesenheitenDoc = new XmlElementAbwesenheitenDoc();

        public CWebServerDataXml_Abwesenheiten(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlAbwesenheitenDoc);
        }
    }
}
