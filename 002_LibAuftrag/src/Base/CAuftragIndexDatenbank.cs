/*
 * Builds the order index database, which keeps a compact summary entry for each order document.
 * The base class calls CreateDoc and CreateIndexDBItem to get instances, then InitIndexEintragFrom
 * to fill an entry from a loaded document.
 */
using ObbeNex.Base;
using LibAuftrag.DocView;

namespace LibAuftrag.Base
{
    /// <summary>
    /// Document type for the index with m_bIsMobilePath cleared after the base constructor runs, so
    /// it takes the non-mobile path.
    /// </summary>
    class CMFAuftragDocHelper_NurPC : CMFAuftragDoc {
        public CMFAuftragDocHelper_NurPC() : base()
        {
            m_bIsMobilePath = false;
        }
    }
    class CAuftragIndexDatenbank : CIndexDatenbankBase<CAuftragIndexDatenbankItem, CMFAuftragDocHelper_NurPC>
    {
        /// <summary>
        /// Version number of the index format, passed to the base constructor.
        /// </summary>
        new public const int CurrentVersionIndexDatenbank = 5;

        public CAuftragIndexDatenbank() : base(CurrentVersionIndexDatenbank) { }
        protected override CMFAuftragDocHelper_NurPC CreateDoc()
        {
            return new CMFAuftragDocHelper_NurPC();
        }
        protected override CAuftragIndexDatenbankItem CreateIndexDBItem()
        {
            return new CAuftragIndexDatenbankItem();
        }
        /// <summary>
        /// Copies the dates, the staff, site-manager and foreman lists, the source GUID, the type
        /// and the site address through their XML form. The site ID is copied as a plain value.
        /// Always returns true.
        /// </summary>
        protected override bool InitIndexEintragFrom(CAuftragIndexDatenbankItem Eintrag, CMFAuftragDocHelper_NurPC Doc)
        {
            Eintrag.m_XmlAuftragDatum.CopyFromViaXml(Doc.m_Data.m_XmlAuftragDatum, 1);
            Eintrag.m_XmlPersonal.CopyFromViaXml(Doc.m_Data.m_Personal.m_XmlPersonal, 1);
            Eintrag.m_XmlBauleiter.CopyFromViaXml(Doc.m_Data.m_Personal.m_XmlBauleiter, 1);
            Eintrag.m_XmlVorarbeiter.CopyFromViaXml(Doc.m_Data.m_Personal.m_XmlVorarbeiter, 1);
            Eintrag.m_SrcGuid.CopyFromViaXml(Doc.m_Data.m_SrcGuid, 1);
            Eintrag.m_Typ.CopyFromViaXml(Doc.m_Data.m_Typ, 1);
            Eintrag.m_BstAdresse.CopyFromViaXml(Doc.m_Data.m_BstAdresse, 1);
            Eintrag.m_BstID.Value = Doc.m_Data.m_BstID.Value;
            
            return true;
        }
    }
}
