/*
 * A list row for an order known only through a planner element, with no file behind it, since the
 * base gets a null file. Its name comes from the mobile order's source name plus a suffix, and it
 * reports no last write time. Its period text is always visible.
 */
using System;

namespace LibAuftrag.Pages
{
    internal class CAuftragListViewItemFile_NochNichtHeruntergeladen : JobBasedPrgBase.Pages.CListViewItemJobFile
    {
        public PelbeRen.BstPlaner.XMLElement.XmlElementBstPlaner m_ViaBstPlaner;
        public CAuftragListViewItemFile_NochNichtHeruntergeladen(PelbeRen.BstPlaner.XMLElement.XmlElementBstPlaner _ViaBstPlaner)
            : base((ObbeNex.AcrIOReplacement.MFFSFile)null, false)
        {
            m_ViaBstPlaner = _ViaBstPlaner;
        }
        public String GetDateinameAuftrag()
        {
            // This needs m_ViaBstPlaner and its m_MobilerAuftrag to be non-null, or it throws.
            return ObbeNex.Base.CFileHelper.GetFilenameWithoutExtension(m_ViaBstPlaner.m_MobilerAuftrag.m_XmlSrcName.Value);
        }
        protected override String GetFileName()
        {
            return GetDateinameAuftrag() + " (alter Auftrag)";
        }
        protected override DateTime? GetLastWriteTime()
        {
            return null;
        }

        /// <summary>
        /// The planner's from and to times are joined with a hyphen.
        /// </summary>
        public string m_DisplayZeitraum { get { return m_ViaBstPlaner.m_XmlZeitVon.Value.ToString() + "-" + m_ViaBstPlaner.m_XmlZeitBis.Value.ToString(); } }
        public bool m_VisibleZeitraum { get { return true; } }
    }
}
