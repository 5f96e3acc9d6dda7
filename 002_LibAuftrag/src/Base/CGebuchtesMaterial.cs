/*
 * Summary of a booked material taken from a consumed-material XML element. The IstAehnlich
 * overloads compare its texts case-insensitively, either with another booking or with a material
 * posting.
 */
using LibAuftrag.XMLElement;
using PelbeRen.Posten.XMLElement;
using ObbeNex.Base;

namespace LibAuftrag.Base
{
    class CGebuchtesMaterial
    {
        internal string m_Artikelnummer;
        internal string m_Kurztext1;
        internal string m_Kurztext2;
        internal string m_Masseinheit;
        internal double m_GebuchteMenge;
        /// <summary>
        /// Not set by the constructor, so it stays 0 until assigned.
        /// </summary>
        internal double m_Materialbedarf;
        internal CGebuchtesMaterial(XmlElementVerbrauchtesMaterial Item)
        {
            m_GebuchteMenge = Item.m_XmlVerbrauchteMenge.Value;
            m_Artikelnummer = Item.m_XmlArtikelnummer.Value;
            m_Kurztext1 = Item.m_XmlKurztext1.Value;
            m_Kurztext2 = Item.m_XmlKurztext2.Value;
            m_Masseinheit = Item.m_XmlMasseinheit.Value;
        }
        /// <summary>
        /// All four fields must match ignoring case, so two bookings that differ only in the unit,
        /// say "m" versus "kg", count as different.
        /// </summary>
        internal bool IstAehnlich(CGebuchtesMaterial Other)
        {
            if (CCompare.CompareNoCase(m_Artikelnummer, Other.m_Artikelnummer) != 0)
                return false;
            if (CCompare.CompareNoCase(m_Kurztext1, Other.m_Kurztext1) != 0)
                return false;
            if (CCompare.CompareNoCase(m_Kurztext2, Other.m_Kurztext2) != 0)
                return false;
            if (CCompare.CompareNoCase(m_Masseinheit, Other.m_Masseinheit) != 0)
                return false;
            return true;
        }
        /// <summary>
        /// Only the two short texts are compared, against the posting's Bez1 and Bez2; the article
        /// number and the unit play no part here.
        /// </summary>
        internal bool IstAehnlich(XmlElementPosten_Material Item)
        {
            if (CCompare.CompareNoCase(m_Kurztext1, Item.m_XmlBez1.Value) != 0)
                return false;
            if (CCompare.CompareNoCase(m_Kurztext2, Item.m_XmlBez2.Value) != 0)
                return false;
            return true;
        }
    }
}
