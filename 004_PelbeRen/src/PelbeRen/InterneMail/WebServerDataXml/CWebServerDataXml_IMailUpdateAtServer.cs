/*
 * Defines the server reply to a mail update request. After the base components, the root holds one
 * result element, m_Result, whose success flag and error text are registered for both loading and
 * saving.
 */
using System;

using ObbeNex.XMLHelper;
using ObbeNex.Download;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.InterneMail.WebServerDataXml
{
    public class CWebServerDataXml_IMailUpdateAtServer : CWebServerDataXml
    {
        public CResultData m_Result = new CResultData();

        /// <summary>
        /// Element names for the result element and its two children.
        /// </summary>
        public const string XMLName_IMailUpdateAtServer_Result = "R";
        public const string XMLName_IMailUpdateAtServer_Success = "S";
        public const string XMLName_IMailUpdateAtServer_Fehler = "F";

        public CWebServerDataXml_IMailUpdateAtServer(CDownloadTask _DownloadTask) : base(_DownloadTask)
        {
        }
        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_Result);
        }
        public class CResultData : XmlElementComplexData
        {
            /// <summary>
            /// The success flag is created with false as its initial value.
            /// </summary>
            public XmlElementDataValueBoolean m_XmlSuccess = new XmlElementDataValueBoolean(XMLName_IMailUpdateAtServer_Success, false);
            public XmlElementDataValueString m_XmlFehler = new XmlElementDataValueString(XMLName_IMailUpdateAtServer_Fehler);

            public CResultData() : base(XMLName_IMailUpdateAtServer_Result)
            {
            }
            protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
            {
                AddXmlElement(m_XmlSuccess);
                AddXmlElement(m_XmlFehler);
            }

        }


    }
}
