/*
 * Identifies one person on an order by either a Mitarbeiter ID or an Angestellter ID, with -1
 * marking an empty slot. The ID is resolved to a display name through
 * CSeriennummernHelper.Current. The CopyFrom overloads fill both slots from another person, a user
 * record or a planner resource. XmlElementSinglePersonArray joins the names of a list into one
 * comma-separated text.
 */
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using ObbeNex.XMLHelper;
using System.Text;

namespace LibAuftrag.XMLElement
{
    public class XmlElementSinglePerson : XmlElementComplexData
    {
        public const string XMLName_MFAuftragSinglePersonal_MIT = "M";
        public const string XMLName_MFAuftragSinglePersonal_ANG = "A";

        /// <summary>
        /// Both IDs start at -1, which GetName treats as not set; 0 counts as a valid ID.
        /// </summary>
        public XmlElementDataValueInteger m_XmlMitarbeiter = new XmlElementDataValueInteger(XMLName_MFAuftragSinglePersonal_MIT, -1);
        public XmlElementDataValueInteger m_XmlAngestellter = new XmlElementDataValueInteger(XMLName_MFAuftragSinglePersonal_ANG, -1);

        public XmlElementSinglePerson() : base("") { }

        public XmlElementSinglePerson(string _Name) : base(_Name) { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlMitarbeiter);
            AddXmlElement(m_XmlAngestellter);
        }

        /// <summary>
        /// The Mitarbeiter ID wins when both are set. With neither set, the result is
        /// "&lt;unbekannt&gt;".
        /// </summary>
        public string GetName()
        {
            if (m_XmlMitarbeiter.Value >= 0)
            {
                return CSeriennummernHelper.Current.GetMitarbeiterZuID(m_XmlMitarbeiter.Value);
            }
            else if (m_XmlAngestellter.Value >= 0)
            {
                return CSeriennummernHelper.Current.GetAngestelltenZuID(m_XmlAngestellter.Value);
            }

            return "<unbekannt>";
        }

        public void CopyFrom(XmlElementSinglePerson Other)
        {
            m_XmlMitarbeiter.Value = Other.m_XmlMitarbeiter.Value;
            m_XmlAngestellter.Value = Other.m_XmlAngestellter.Value;
        }

        /// <summary>
        /// Sets exactly one slot from the user's ID and the other to -1, so that GetName resolves
        /// the intended list.
        /// </summary>
        public void CopyFrom(XMLElementNutzer Other)
        {
            if (Other.m_XmlIstAngestellter.Value == true)
            {
                m_XmlMitarbeiter.Value = -1;
                m_XmlAngestellter.Value = Other.m_XmlID.Value;
            }
            else
            {
                m_XmlMitarbeiter.Value = Other.m_XmlID.Value;
                m_XmlAngestellter.Value = -1;
            }
        }
        /// <summary>
        /// Matches the resource by its name. When no user has that name, the person is cleared to
        /// -1 in both slots.
        /// </summary>
        public void CopyFrom(PelbeRen.BstPlaner.XMLElement.XmlElementBstPlanerResource Other)
        {
            XMLElementNutzer NutzerItem = CSeriennummernHelper.Current.GetNutzerItemZuName(Other.GetMitarbeiterAngestelltenName());
            if (NutzerItem != null)
            {
                CopyFrom(NutzerItem);
            }
            else
            {
                Clear();
            }
        }

        public void Clear()
        {
            m_XmlMitarbeiter.Value = -1;
            m_XmlAngestellter.Value = -1;
        }
    }


    public class XmlElementSinglePersonArray : XmlElementValueList_ComplexData<XmlElementSinglePerson>
    {
        public XmlElementSinglePersonArray(string _Name) : base(_Name, "")
        {
        }

        /// <summary>
        /// Separates names with ", ", so two persons give "A, B"; an empty list gives an empty
        /// string.
        /// </summary>
        public string GetListenText()
        {
            StringBuilder Text = new StringBuilder();

            for (int i = 0; i < GetList().Count; i++)
            {
                XmlElementSinglePerson PersItem = GetList()[i];
                if (i > 0)
                {
                    Text.Append(", ");
                }
                Text.Append(PersItem.GetName());
            }
            return Text.ToString();
        }

        /// <summary>
        /// Works like the overload above, but a name equal to strIchBezeichnung is written as 'ich'
        /// and sets bBinIch. The match uses string.CompareTo, which is culture-sensitive. bBinIch
        /// stays false when nothing matches or the list is empty.
        /// </summary>
        public string GetListenText(string strIchBezeichnung, out bool bBinIch)
        {
            StringBuilder retText = new StringBuilder();

            bBinIch = false;
            for (int i = 0; i < GetList().Count; i++)
            {
                XmlElementSinglePerson PersItem = GetList()[i];
                if (i > 0)
                {
                    retText.Append(", ");
                }
                string strName = PersItem.GetName();
                if (strName.CompareTo(strIchBezeichnung) == 0)
                {
                    strName = "'ich'";
                    bBinIch = true;
                }
                retText.Append(strName);
            }

            return retText.ToString();
        }
    }
}
