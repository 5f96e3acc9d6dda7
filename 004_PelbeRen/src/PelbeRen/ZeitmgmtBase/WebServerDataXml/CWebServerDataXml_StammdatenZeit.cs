/*
 * Holds the elements downloaded by a CDownloadTask: file info, Regelarbeitszeiten, Taetigkeiten
 * and a CStammdatenZeitmgmtXml block. Each is created with its field, and UpdateRootComponents
 * adds all four to the XML root.
 */
using System;
using PelbeRen.ZeitmgmtBase.XMLElement;
using ObbeNex.Download;
using PelbeRen.ZeitmgmtBase.Base;

namespace PelbeRen.ZeitmgmtBase.WebServerDataXml
{
    public class CWebServerDataXml_StammdatenZeit : WebServerBase.WebServerDataXml.CWebServerDataXml
    {

        public FenveLio.XMLElement.XMLElementFileInfo m_XmlFileInfo = new FenveLio.XMLElement.XMLElementFileInfo();
        public XmlElementRegelarbeitszeitenStammdatenItem m_DatenRegelarbeitszeiten = new XmlElementRegelarbeitszeitenStammdatenItem();
        public XmlElementTaetigkeitenItemArray m_DatenTaetigkeiten = new XmlElementTaetigkeitenItemArray();


        public CStammdatenZeitmgmtXml m_StammdatenZeitmgmtXml = new CStammdatenZeitmgmtXml(); 

        public CWebServerDataXml_StammdatenZeit(CDownloadTask _DownloadTask)
            : base(_DownloadTask) { }


        public override void UpdateRootComponents(ObbeNex.XMLHelper.XmlElementRoot Root, bool bSave, int Version)
        {
            // The four elements are added after the base class's components. bSave and Version are
            // only passed on to the base.
            base.UpdateRootComponents(Root, bSave, Version);

            Root.AddXmlElement(m_XmlFileInfo);
            Root.AddXmlElement(m_DatenRegelarbeitszeiten);
            Root.AddXmlElement(m_DatenTaetigkeiten);

            Root.AddXmlElement(m_StammdatenZeitmgmtXml);
        }

    }
}
