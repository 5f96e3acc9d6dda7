/*
 * Extends the complex-data value list for time items with one boolean, ZeitlisteModified. It
 * defaults to false and is added to the XML root after the base components.
 */
using System;
using PelbeRen.ZeitmgmtBase.XMLElement;
using ObbeNex.XMLHelper;
using ObbeNex.Download;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.ZeitmgmtBase.WebServerDataXml
{
   public  class CWebServerDataXml_ZeitmgmtBase<T> : CWebServerDataXml_ValueList_ComplexData<T> where T : XmlElementZeitItemBase, new()
    {
        private const string XMLName_Zeitliste_Modified = "ZeitlisteModified";
        public XmlElementDataValueBoolean m_XmlZeitliste_Modified = new XmlElementDataValueBoolean(XMLName_Zeitliste_Modified, false);
        public CWebServerDataXml_ZeitmgmtBase(CDownloadTask _DownloadTask, XmlElementValueList_ComplexData<T> _Data)
            : base(_DownloadTask,  _Data) { }


        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            // Added on every call, whatever bSave and Version are.
            Root.AddXmlElement(m_XmlZeitliste_Modified);
        }

      

    }
}
