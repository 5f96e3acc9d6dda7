/*
 * This class wraps a directly loaded order row and/or a planner element, together with the date
 * the row is shown for. The period comes from the planner when one is present, otherwise from the
 * order row. The address comes only from the order row. CompareZeitraum sorts by period, then by
 * address, and puts missing values last. GetListItem turns the wrapper into the row to display.
 */
using LibAuftrag.XMLElement;

namespace LibAuftrag.Pages
{
    class CRealAuftragListViewItemFileMantel
    {
        private CAuftragListViewItemFile m_DirekterAuftrag;
        private PelbeRen.BstPlaner.XMLElement.XmlElementBstPlaner m_ViaBstPlaner;
        private ObbeNex.Base.T_Datum m_Datum;

        public CRealAuftragListViewItemFileMantel(CAuftragListViewItemFile _DirekterAuftrag, ObbeNex.Base.T_Datum _Datum, PelbeRen.BstPlaner.XMLElement.XmlElementBstPlaner _ViaBstPlaner = null)
        {
            m_DirekterAuftrag = _DirekterAuftrag;
            m_ViaBstPlaner = _ViaBstPlaner;
            m_Datum = new ObbeNex.Base.T_Datum(_Datum);
        }
        internal XmlElementAuftragDate GetZeitraum()
        {
            if (m_ViaBstPlaner != null)
            {
                // A new element is built on every call. Its from and to dates are both the planner
                // date, and the period type marks it as taken from the planner day.
                var ret = new XmlElementAuftragDate() { m_XmlAuftragDatumItemTyp = { Value = (int)EAuftragDatumItemTyp.ZeitraumSingleDay } };
                // The values are copied into the new element's own date and time objects rather
                // than replacing them.
                ret.m_XmlDatumVon.Value.CopyFrom(m_ViaBstPlaner.m_XmlDatum.Value);
                ret.m_XmlDatumBis.Value.CopyFrom(m_ViaBstPlaner.m_XmlDatum.Value);
                ret.m_XmlAuftragZeitraumItemTyp.Value = (int)EAuftragZeitraumItemTyp.ZeitraumAmPlanerTag;
                ret.m_XmlZeitVon.Value.CopyFrom(m_ViaBstPlaner.m_XmlZeitVon.Value);
                ret.m_XmlZeitBis.Value.CopyFrom(m_ViaBstPlaner.m_XmlZeitBis.Value);
                return ret;
            }
            else if (m_DirekterAuftrag != null)
            {
                return m_DirekterAuftrag.GetZeitraum();
            }
            // Only when both the planner element and the order row are missing is there no period.
            return null;
        }
        internal XmlElementAdresse GetBstAdresse()
        {
            if (m_DirekterAuftrag != null)
            {
                return m_DirekterAuftrag.GetBstAdresse();
            }
            return null;
        }
        /// <summary>
        /// The result is negative when this wrapper sorts first. A wrapper with a period sorts
        /// before one without. Equal periods fall back to the address, where a missing address also
        /// sorts last. Two missing periods, or two missing addresses, compare as equal.
        /// </summary>
        internal int CompareZeitraum(CRealAuftragListViewItemFileMantel rhs)
        {
            XmlElementAuftragDate lhsDte = GetZeitraum();
            XmlElementAuftragDate rhsDte = rhs.GetZeitraum();
            
            if (lhsDte == null && rhsDte == null)
            {
                return 0;
            }
            else if (lhsDte != null && rhsDte == null)
            {
                return -1;
            }
            else if (lhsDte == null && rhsDte != null)
            {
                return 1;
            }

            // Only a tie on the period reaches the address comparison.
            var ret = lhsDte.CompareZeitraum(rhsDte);
            if (ret != 0)
            {
                return ret;
            }

            XmlElementAdresse lhsAdr = GetBstAdresse();
            XmlElementAdresse rhsAdr = rhs.GetBstAdresse();

            if (lhsAdr == null && rhsAdr == null)
            {
                return 0;
            }
            else if (lhsAdr != null && rhsAdr == null)
            {
                return -1;
            }
            else if (lhsAdr == null && rhsAdr != null)
            {
                return 1;
            }

            // When the addresses also tie, the result is 0, so the sort order of such rows is left
            // to the caller.
            ret = lhsAdr.Compare(rhsAdr);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }
        internal JobBasedPrgBase.Pages.CListViewItemJobFile GetListItem()
        {
            if (m_DirekterAuftrag != null)
            {
                // The planner element is set on the wrapped row before CreateCopy is called, so it
                // is present when the copy is made. It also stays set on the wrapped row itself
                // afterwards.
                m_DirekterAuftrag.m_ViaBstPlaner = this.m_ViaBstPlaner;
                CAuftragListViewItemFile ret = m_DirekterAuftrag.CreateCopy();
                // Only the copy gets the display date, so one order row can appear under several
                // days.
                ret.m_AnzeigeFuerDatum = m_Datum;
                return ret;
            }
            else if (m_ViaBstPlaner != null && m_DirekterAuftrag == null)
            {
                // A planner element without an order row becomes a placeholder row.
                return new CAuftragListViewItemFile_NochNichtHeruntergeladen(m_ViaBstPlaner);
            }
            // With neither source available there is no row, so callers must handle null.
            return null;
        }
    }
}
