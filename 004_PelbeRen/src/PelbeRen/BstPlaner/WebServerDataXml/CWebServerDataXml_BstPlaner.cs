using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PelbeRen.BstPlaner.XMLElement;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.BstPlaner.WebServerDataXml
{
    /// <summary>
    /// The server's answer with planner jobs: one month, or in bulk mode several months at once.
    /// </summary>
    public class CWebServerDataXml_BstPlaner : CWebServerDataXml
    {
        public XmlElementBstPlanerDoc m_XmlBstPlanerDoc;

        public CWebServerDataXml_BstPlaner(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
            m_XmlBstPlanerDoc = CreateBstPlanerDoc();
        }

        protected virtual XmlElementBstPlanerDoc CreateBstPlanerDoc()
        {
            return new XmlElementBstPlanerDoc();
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlBstPlanerDoc);
        }
    }
}
