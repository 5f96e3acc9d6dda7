using System.Xml.Linq;
using ObbeNex.XMLHelper;

namespace PelbeRen.Termine.XMLElement
{
    /// <summary>
    /// A change waiting to be sent to the server: old data only = delete, new data only = add,
    /// both = change. The server's error or warning for it is kept until the user deletes or
    /// ignores the entry.
    /// </summary>
    public class XmlElementTerminUpdateAtServerItem : XmlElementComplexData
    {
        public XmlElementDataValueBoolean m_XmlHasOldData = new XmlElementDataValueBoolean("HasOldData");
        public XmlElementTermin m_XmlOldData = new XmlElementTermin() { m_XmlElementName = "OldData" };
        public XmlElementDataValueBoolean m_XmlHasNewData = new XmlElementDataValueBoolean("HasNewData");
        public XmlElementTermin m_XmlNewData = new XmlElementTermin() { m_XmlElementName = "NewData" };
        public XmlElementDataValueString m_XmlFehlermeldungSyncServer = new XmlElementDataValueString("FehlermeldungSyncServer");
        public XmlElementDataValueString m_XmlWarnungSyncServer = new XmlElementDataValueString("WarnungSyncServer");

        public XmlElementTerminUpdateAtServerItem() : base("")
        {
        }

        public XmlElementTerminUpdateAtServerItem(XmlElementTermin OldData, XmlElementTermin NewData) : this()
        {
            m_XmlHasOldData.Value = OldData != null;
            if (OldData != null)
                m_XmlOldData.CopyFrom(OldData);
            m_XmlHasNewData.Value = NewData != null;
            if (NewData != null)
                m_XmlNewData.CopyFrom(NewData);
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlHasOldData);
            AddXmlElement(m_XmlOldData);
            AddXmlElement(m_XmlHasNewData);
            AddXmlElement(m_XmlNewData);
            AddXmlElement(m_XmlFehlermeldungSyncServer);
            AddXmlElement(m_XmlWarnungSyncServer);
        }

        /// <summary>The item as &lt;IT&gt;...&lt;/IT&gt;, the "Data" field of XamTerminUpdateAtServer.</summary>
        public string GetAsXMLString()
        {
            XElement e = new XElement("IT");
            WriteTo(1, e, true);
            return e.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The GUID of the appointment concerned (new data first).</summary>
        public string GetGuid()
        {
            return m_XmlHasNewData.Value ? m_XmlNewData.m_XmlGuid.Value : m_XmlOldData.m_XmlGuid.Value;
        }
    }

    /// <summary>The pending changes: &lt;TUL&gt;&lt;IT&gt;...&lt;/IT&gt;...&lt;/TUL&gt;.</summary>
    public class XmlElementTerminUpdateAtServerListe : XmlElementValueList_ComplexData<XmlElementTerminUpdateAtServerItem>
    {
        public XmlElementTerminUpdateAtServerListe() : base("TUL", "IT")
        {
        }
    }
}
