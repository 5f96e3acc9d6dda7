/*
 * Describes an XML element named FileInfo with one boolean child, SrcIsOlder, that starts as
 * false.
 */
using ObbeNex.XMLHelper;
using System;


namespace FenveLio.XMLElement
{
    public class XMLElementFileInfo : XmlElementComplexData
    {
        public static readonly string XMLName_FileInfo = "FileInfo";
        public static readonly string XMLName_SrcIsOlder = "SrcIsOlder";

        public XmlElementDataValueBoolean m_XmlSrcIsOlder = new XmlElementDataValueBoolean(XMLName_SrcIsOlder, false);

        public XMLElementFileInfo() : base(XMLName_FileInfo)
        {
        }

        /// <summary>
        /// Registers the same child for both loading and saving; bSave and Version are ignored.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            base.AddXmlElement(m_XmlSrcIsOlder);
        }

    };
}
