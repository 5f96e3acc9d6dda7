/*
 * Holds one user record that is stored as an "IT" XML element with child values for name,
 * employment start and end date, three flags and an integer ID. UpdateComponentsForLoadOrSave
 * registers the same seven children whatever bSave and Version are, so loading and saving share
 * one layout. IstAngestellt decides whether the user counts as employed on a given date. The two
 * Heute variants pass today's date to it. Sorting uses the base m_ListItem case-insensitively, and
 * search matches on the name only.
 */
using System;
using ObbeNex.XMLHelper;
using ObbeNex.Base;
using System.Collections.Generic;

namespace PelbeRen.Nutzer.XMLElement
{
	public class XMLElementNutzer : XmlElementStammdaten
	{
		/// <summary>
		/// These short tags are the element names written into the XML, so renaming one changes
		/// what existing data is read from.
		/// </summary>
		public static readonly String XMLNAME_NUTZERARRAY				= "NUAR";
		public static readonly String XMLNAME_NUTZERITEM				= "IT";
		public static readonly String XMLNAME_NUTZERITEMNAME			= "N";
		public static readonly String XMLNAME_NUTZERITEMEINGESTELLTAB	= "EA";
		public static readonly String XMLNAME_NUTZERITEMEINGESTELLTBIS	= "EB";
		public static readonly String XMLNAME_NUTZERISTANGESTELLTER		= "NA";
		public static readonly String XMLNAME_NUTZEREINSATZZEIT			= "NB";
		public static readonly String XMLNAME_NUTZEREINSATZBSTPLANER	= "NP";
		public static readonly String XMLNAME_ID						= "ID";

		public XmlElementDataValueString m_XmlName					= new XmlElementDataValueString(XMLNAME_NUTZERITEMNAME);
		public XmlElementDataValueDatum	 m_XmlEingestelltAb			= new XmlElementDataValueDatum (XMLNAME_NUTZERITEMEINGESTELLTAB);
		public XmlElementDataValueDatum	 m_XmlEingestelltBis		= new XmlElementDataValueDatum (XMLNAME_NUTZERITEMEINGESTELLTBIS);
		public XmlElementDataValueBoolean m_XmlIstAngestellter		= new XmlElementDataValueBoolean(XMLNAME_NUTZERISTANGESTELLTER, false);
		public XmlElementDataValueBoolean m_XmlIstEinsatzFuerZeit	= new XmlElementDataValueBoolean(XMLNAME_NUTZEREINSATZZEIT, false);
		public XmlElementDataValueBoolean m_XmlIstEinsatzFuerBstPlaner = new XmlElementDataValueBoolean(XMLNAME_NUTZEREINSATZBSTPLANER, false);
		public XmlElementDataValueInteger m_XmlID					= new XmlElementDataValueInteger(XMLNAME_ID, 0);

		public XMLElementNutzer() : base(XMLNAME_NUTZERITEM)
		{
		}

		/// <summary>
		/// The same child set is added for save and load and for every Version, so a new field must
		/// be added here to be stored at all.
		/// </summary>
		protected override void	UpdateComponentsForLoadOrSave(bool bSave, int Version)
		{
			AddXmlElement(m_XmlName);
			AddXmlElement(m_XmlEingestelltAb);
			AddXmlElement(m_XmlEingestelltBis);
			AddXmlElement(m_XmlIstAngestellter);
			AddXmlElement(m_XmlIstEinsatzFuerZeit);
			AddXmlElement(m_XmlIstEinsatzFuerBstPlaner);
			AddXmlElement(m_XmlID);
		}

        public override String GetName()
        {
            return m_XmlName.Value;
        }

        public String		GetNameKurz()
        {
            return SysaLin.CNutzerNameKonverter.Ohne_M_A_Kennzeichen(m_XmlName.Value);
        }

		public override int	Compare(ICompareItem _rhs)
		{
			// Compares the base list text, not m_XmlName, case-insensitively; _rhs is cast
			// directly, so it must be an XMLElementNutzer.
			return CCompare.CompareNoCase(m_ListItem, ((XMLElementNutzer) _rhs).m_ListItem);
		}

        public override	bool Match(String Suchbegriff)
		{
            if (CCommon.Contains(m_XmlName.Value, Suchbegriff))
            {
                return true;
            }

			return false;
		}

		public override	void GetStrukturbaumZuordnung(List<String> Array)
		{
		}

        /// <summary>
        /// For time entry, someone flagged as employee (NA) without the time-entry flag (NB) is
        /// rejected before any date check. Both date bounds are inclusive, since only strictly
        /// earlier or later dates return false.
        /// </summary>
        public Boolean IstAngestellt(T_Datum CurDatum, Boolean bFuerZeiteingabe)
        {
            if (bFuerZeiteingabe)
            {
                if (m_XmlIstAngestellter.Value && !m_XmlIstEinsatzFuerZeit.Value)
                {
                    return false;
                }
            }

            // A year of 0 means the start date is not set, so there is no lower bound.
            if (m_XmlEingestelltAb.Value.Jahr > 0)
            {
                if (CurDatum.Compare(m_XmlEingestelltAb.Value) < 0)
                {
                    return false;
                }
            }

            // A year of 0 means no end date. With only a start date set, any later date returns
            // true.
            if (m_XmlEingestelltBis.Value.Jahr > 0)
            {
                if (CurDatum.Compare(m_XmlEingestelltBis.Value) > 0)
                {
                    return false;
                }
            }

            return true;
        }

        public Boolean IstHeuteAngestellt(Boolean bFuerZeiteingabe)
        {
            return IstAngestellt(T_Datum.Now, bFuerZeiteingabe);
        }

        public Boolean IstHeuteAngestellt_FuerZeiteingabe()
        {
            return IstHeuteAngestellt(true);
        }
	}
}
