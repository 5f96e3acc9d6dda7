/*
 * Describes one change-history entry with editor, note, date and time, registered as four child
 * values and rendered by GetText.
 */
using System;
using System.Text;

using ObbeNex.XMLHelper;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementAenderungsHistorieItem : XmlElementComplexData
    {
        internal const string XMLName_MFAuftragAenderungsHistorie_Item = "CHANGEIT";

        private const string XMLName_MFAuftragAenderungsHistorie_Bearbeiter = "B";
        private const string XMLName_MFAuftragAenderungsHistorie_Datum = "D";
        private const string XMLName_MFAuftragAenderungsHistorie_Zeit = "Z";
        private const string XMLName_MFAuftragAenderungsHistorie_Notiz = "N";

        public XmlElementDataValueString m_XmlBearbeiter = new XmlElementDataValueString(XMLName_MFAuftragAenderungsHistorie_Bearbeiter);
        public XmlElementDataValueString m_XmlNotiz = new XmlElementDataValueString(XMLName_MFAuftragAenderungsHistorie_Notiz);
        public XmlElementDataValueDatum m_XmlDatum = new XmlElementDataValueDatum(XMLName_MFAuftragAenderungsHistorie_Datum);
        public XmlElementDataValueZeit m_XmlZeit = new XmlElementDataValueZeit(XMLName_MFAuftragAenderungsHistorie_Zeit);

        public XmlElementAenderungsHistorieItem()
            : base("")
        { }

        /// <summary>
        /// Registers the same four values on every call; bSave and Version are not consulted.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlBearbeiter);
            AddXmlElement(m_XmlNotiz);
            AddXmlElement(m_XmlDatum);
            AddXmlElement(m_XmlZeit);
        }

        /// <summary>
        /// Writes editor, date and time on the first line, separated by single spaces, each through
        /// the default formatting of its Value. The note follows on its own line only when it is
        /// non-empty, so an entry without a note gives one line.
        /// XmlElementAenderungsHistorieArray.GetText then separates entries with a further "\n".
        /// </summary>
        internal string GetText()
        {
            StringBuilder strValue = new StringBuilder();
            strValue.AppendFormat("{0} {1} {2}", m_XmlBearbeiter.Value, m_XmlDatum.Value, m_XmlZeit.Value);
            if (!string.IsNullOrEmpty(m_XmlNotiz.Value))
            {
                strValue.AppendFormat("\n{0}", m_XmlNotiz.Value);
            }
            return strValue.ToString();
        }
    }
}
