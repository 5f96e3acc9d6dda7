/*
 * Holds the construction-site address of an order as six string values and uses them for display,
 * for a map action and for sorting. The constructor fixes the element name, and
 * UpdateComponentsForLoadOrSave registers the six values as children. The remaining methods only
 * read the Value properties of those children. GetAnschrift builds the address text and
 * GetShowAdress wraps street, postcode and town into a show-address item. GetAdresseFrameContent
 * combines both into one tappable list entry, and Compare gives a field-by-field ordering.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;

using Xamarin.Forms;

namespace LibAuftrag.XMLElement
{
    /// <summary>
    /// Verwaltet alle XML-Informationen zur Baustellenadresse des Auftrags
    /// </summary>
    public class XmlElementAdresse : XmlElementComplexData
    {
        /// <summary>
        /// Element names under which the address and each of its lines are read and written;
        /// changing one changes which XML nodes the constructors bind to.
        /// </summary>
        public const string XMLName_MFAuftragAdr_BstAdrItem = "BstAdr";
        public const string XMLName_MFAuftragAdr_Name1 = "N1";
        public const string XMLName_MFAuftragAdr_Name2 = "N2";
        public const string XMLName_MFAuftragAdr_Name3 = "N3";
        public const string XMLName_MFAuftragAdr_Strasse = "S";
        public const string XMLName_MFAuftragAdr_Plz = "P";
        public const string XMLName_MFAuftragAdr_Ort = "O";

        public XmlElementAdresse()
            : base(XMLName_MFAuftragAdr_BstAdrItem)
        { }

        /// <summary>
        /// Namenszeile 1 der Baustellenadresse. Evtl. zusätzlich zum Personenname
        /// </summary>
        public XmlElementDataValueString m_XmlName1 = new XmlElementDataValueString(XMLName_MFAuftragAdr_Name1);
        /// <summary>
        /// Namenszeile 2 der Baustellenadresse. Evtl. zusätzlich zum Personenname
        /// </summary>
        public XmlElementDataValueString m_XmlName2 = new XmlElementDataValueString(XMLName_MFAuftragAdr_Name2);
        /// <summary>
        /// Namenszeile 3 der Baustellenadresse. Evtl. zusätzlich zum Personenname
        /// </summary>
        public XmlElementDataValueString m_XmlName3 = new XmlElementDataValueString(XMLName_MFAuftragAdr_Name3);
        /// <summary>
        /// Strassenname der Baustellenadresse
        /// </summary>
        public XmlElementDataValueString m_XmlStrasse = new XmlElementDataValueString(XMLName_MFAuftragAdr_Strasse);
        /// <summary>
        /// Postleitzahl der Baustellenadresse
        /// </summary>
        public XmlElementDataValueString m_XmlPlz = new XmlElementDataValueString(XMLName_MFAuftragAdr_Plz);
        /// <summary>
        /// Ort der Baustellenadresse
        /// </summary>
        public XmlElementDataValueString m_XmlOrt = new XmlElementDataValueString(XMLName_MFAuftragAdr_Ort);

        /// <summary>
        /// Registers all six values as children of this element; bSave and Version are not
        /// consulted, so the same set is used in both directions.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName1);
            AddXmlElement(m_XmlName2);
            AddXmlElement(m_XmlName3);
            AddXmlElement(m_XmlStrasse);
            AddXmlElement(m_XmlPlz);
            AddXmlElement(m_XmlOrt);
        }

        /// <summary>
        /// Reports data as soon as town, postcode or street is non-empty, checked in that order.
        /// The three name lines are ignored, so an address with only Name1 filled returns false.
        /// </summary>
        public bool HabeDaten()
        {
            if (!String.IsNullOrEmpty(m_XmlOrt.Value))
            {
                return true;
            }
            if (!String.IsNullOrEmpty(m_XmlPlz.Value))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(m_XmlStrasse.Value))
            {
                return true;
            }
            return false;
        }

        public string GetAnschrift()
        {
            StringBuilder strBuilder = new StringBuilder();

            CCommon.AppendText(strBuilder, m_XmlName1.Value, "\n");
            CCommon.AppendText(strBuilder, m_XmlName2.Value, "\n");
            CCommon.AppendText(strBuilder, m_XmlName3.Value, "\n");
            CCommon.AppendText(strBuilder, m_XmlStrasse.Value, "\n");
            CCommon.AppendText(strBuilder, m_XmlPlz.Value, "\n");
            CCommon.AppendText(strBuilder, m_XmlOrt.Value, " ");

            return strBuilder.ToString();
        }

        private void AddFrameContent_Map(List<CFrameContent_ActionListItem> AnschriftContent, CFrameContent_ActionListItem_Map MapContent)
        {
            if (MapContent.HasAddress())
            {
                AnschriftContent.Add(MapContent);
            }
        }

        /// <summary>
        /// Only street, postcode and town go into the show-address item; the name lines are left
        /// out and the fourth argument is always empty.
        /// </summary>
        public CFrameContent_ActionListItem_ShowAddress GetShowAdress()
        {
            return new CFrameContent_ActionListItem_ShowAddress(m_XmlStrasse.Value, m_XmlPlz.Value, m_XmlOrt.Value, "");
        }
        /// <summary>
        /// Builds an action list with exactly one entry whose text is GetAnschrift. The entry's
        /// action is a closure calling DoAction on the show-address item, and it is attached only
        /// when that item reports an address; otherwise the action is null.
        /// </summary>
        internal CFrameContent GetAdresseFrameContent(PageBaseWithProgress Parent, string Bezeichnung)
        {
            List<CFrameContent_ActionListItem> AnschriftContent = new List<CFrameContent_ActionListItem>();

            CFrameContent_ActionListItem_ShowAddress MapContent = GetShowAdress();

            Action action = new Action(() => { MapContent.DoAction(); });
            AnschriftContent.Add(new CFrameContent_ActionListItem("", GetAnschrift(), MapContent.HasAddress() ? action : null, false));

            return new CFrameContent_ActionList(Parent, AnschriftContent, Bezeichnung, null);
        }
        internal int Compare(XmlElementAdresse rhs)
        {
            int iResult;
            iResult = CCompare.CompareNoCase(m_XmlPlz.Value, rhs.m_XmlPlz.Value);
            if (iResult != 0)
                return iResult;

            iResult = CCompare.CompareNoCase(m_XmlOrt.Value, rhs.m_XmlOrt.Value);
            if (iResult != 0)
                return iResult;

            iResult = CCompare.CompareNoCase(m_XmlStrasse.Value, rhs.m_XmlStrasse.Value);
            if (iResult != 0)
                return iResult;

            iResult = CCompare.CompareNoCase(m_XmlName1.Value, rhs.m_XmlName1.Value);
            if (iResult != 0)
                return iResult;

            iResult = CCompare.CompareNoCase(m_XmlName2.Value, rhs.m_XmlName2.Value);
            if (iResult != 0)
                return iResult;

            iResult = CCompare.CompareNoCase(m_XmlName3.Value, rhs.m_XmlName3.Value);
            if (iResult != 0)
                return iResult;

            return 0;
        }

    }
}
