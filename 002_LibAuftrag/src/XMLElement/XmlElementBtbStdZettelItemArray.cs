/*
 * Hour-sheet list whose entries are XmlElementBtbStdZettelItem, so every entry carries a service
 * GUID. The list can also total the effort booked on one service.
 */
using System;

using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace LibAuftrag.XMLElement
{
    internal class XmlElementBtbStdZettelItemArray : XmlElementStdZettelItemArray
    {
        public XmlElementBtbStdZettelItemArray()
        { }

        /// <summary>
        /// Overrides the base factory so that new entries are the derived type with the GUID field.
        /// </summary>
        protected override XmlElementStdZettelItem CreateNew()
        {
            return new XmlElementBtbStdZettelItem();
        }

        /// <summary>
        /// Counts only entries whose GUID equals LeistungGuid exactly (case-sensitive) and whose
        /// Stundenart is 0 or 6. Each such entry adds its number of Mitarbeiter and Angestellte IDs
        /// times (Zeitspanne minus Pause). Example: 2 plus 1 IDs with span 8.0 and pause 0.5 give 3
        /// × 7.5 = 22.5.
        /// </summary>
        public double GetSummeFuer(string LeistungGuid)
        {
            double dSumme = 0.0;
            foreach (XmlElementZeitItemBase Item in GetList())
            {
                XmlElementBtbStdZettelItem stdZettelItem = Item as XmlElementBtbStdZettelItem;
                if ((stdZettelItem != null) && (stdZettelItem.m_XmlLeistungGuid.Value.Equals(LeistungGuid)))
                {
                    if ((stdZettelItem.m_XmlStundenart.Value == 0) || (stdZettelItem.m_XmlStundenart.Value == 6))
                    {
                        int iPersonenAnzahl = stdZettelItem.m_XmlMitarbeiterIDArray.GetList().Count + stdZettelItem.m_XmlAngestelltenIDArray.GetList().Count;
                        dSumme += iPersonenAnzahl * (stdZettelItem.m_XmlZeitspanne.Value - stdZettelItem.m_XmlPause.Value);
                    }
                }
            }
            return dSumme;
        }
    }
}
