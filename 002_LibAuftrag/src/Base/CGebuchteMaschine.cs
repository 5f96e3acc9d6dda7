/*
 * Summary of a booked machine taken from a consumed-machine XML element. The IstAehnlich overloads
 * compare names case-insensitively to match bookings against each other or against a posting.
 */
using LibAuftrag.XMLElement;
using PelbeRen.Posten.XMLElement;
using ObbeNex.Base;

namespace LibAuftrag.Base
{
    class CGebuchteMaschine
    {
        internal string m_Bezeichnung;
        internal string m_Einheit;
        internal double m_GebuchteMenge;
        /// <summary>
        /// Not set by the constructor, so it stays 0 until assigned.
        /// </summary>
        internal double m_Bedarf;
        internal CGebuchteMaschine(XmlElementVerbrauchteMaschine Item)
        {
            // The booked quantity comes from the element's m_XmlBedarf field.
            m_GebuchteMenge = Item.m_XmlBedarf.Value;
            m_Bezeichnung = Item.m_XmlBezeichnung.Value;
            m_Einheit = Item.m_XmlEinheit.Value;
        }
        /// <summary>
        /// Matches when both name and unit are equal ignoring case; for example, "Bagger"/"h"
        /// matches "BAGGER"/"H".
        /// </summary>
        internal bool IstAehnlich(CGebuchteMaschine Other)
        {
            if (CCompare.CompareNoCase(m_Bezeichnung, Other.m_Bezeichnung) != 0)
                return false;
            if (CCompare.CompareNoCase(m_Einheit, Other.m_Einheit) != 0)
                return false;
            return true;
        }
        /// <summary>
        /// Compares only the name, because the unit is not checked against the posting.
        /// </summary>
        internal bool IstAehnlich(XmlElementPosten_Maschine Item)
        {
            if (CCompare.CompareNoCase(m_Bezeichnung, Item.m_XmlBezeichnung.Value) != 0)
                return false;
            return true;
        }
    }
}
