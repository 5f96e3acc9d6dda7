/*
 * A list row for a work-documentation entry, built from a file, a display name, a date and a time.
 * The constructor builds a single-day period element once from that date and time, and GetZeitraum
 * returns it. The row's name is the display name with a fixed prefix. NeedWarnung compares the
 * stored sync time with the file's last write time.
 */
using System;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
    class CAuftragListViewItemFile_Bautagebuch : CAuftragListViewItemFile_TempEintrag
    {
        private String m_DispName;
        private ObbeNex.Base.T_Zeit m_Zeit;
        private ObbeNex.Base.T_Datum m_Datum;
        private XMLElement.XmlElementAuftragDate m_AuftragDate;

        internal CAuftragListViewItemFile_Bautagebuch(ObbeNex.AcrIOReplacement.MFFSFile _File, String _DispName, ObbeNex.Base.T_Datum _Datum, ObbeNex.Base.T_Zeit _Zeit)
        {
            m_File = _File;
            m_DispName = _DispName;
            m_Datum = _Datum;
            m_Zeit = _Zeit;
            // The inherited period text shows only the time, not the date.
            m_strZeitraum = m_Zeit.ToString();
            m_AuftragDate = new XMLElement.XmlElementAuftragDate();
            m_AuftragDate.m_XmlAuftragDatumItemTyp.Value = (int)XMLElement.EAuftragDatumItemTyp.ZeitraumSingleDay;
            m_AuftragDate.m_XmlDatumVon.Value = m_Datum;
            m_AuftragDate.m_XmlAuftragZeitraumItemTyp.Value = (int)XMLElement.EAuftragZeitraumItemTyp.ZeitraumSpezDateTime;
            m_AuftragDate.m_XmlZeitVon.Value = m_Zeit;
        }
        /// <summary>
        /// The same element instance is returned on every call, so a caller that changes it changes
        /// this row's period.
        /// </summary>
        internal override XMLElement.XmlElementAuftragDate GetZeitraum()
        {
            return m_AuftragDate;
        }
        public override string GetName()
        {
            return "Btb_" + m_DispName;
        }

        /// <summary>
        /// With no sync record this always warns. With a sync record but no sync time it never
        /// warns. Otherwise it warns only when the sync is older than the last write, e.g. sync
        /// 10:00 and write 10:05 gives true.
        /// </summary>
        protected override bool NeedWarnung()
        {
            if (m_bSyncExists)
            {
                DateTime? lhs = m_SyncTimeUTC;
                DateTime rhs = GetFileLastWriteTime();

                if (lhs == null)
                {
                    return false;
                }
                return lhs < rhs;
            }
            return true;

        }
        public override string GetFileInfoAsText()
        {
            return "Arbeitsdokumentation";
        }
    }
}
