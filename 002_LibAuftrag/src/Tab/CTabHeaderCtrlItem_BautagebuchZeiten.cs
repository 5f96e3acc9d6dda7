/*
 * Adjusts the time-entry tab for a construction diary. The Regie input is never offered. The
 * overtime, free-entry and Ausloese inputs are hidden whenever the diary document is in Regie
 * mode. Otherwise each follows its matching field flag in the current mobile-order access rights.
 */
namespace LibAuftrag.Tab
{
    using LibAuftrag.Base;
    using LibAuftrag.DocView;
    using LibAuftrag.XMLElement;
    using PelbeRen.ZeitmgmtStdZettel.DocView;
    using PelbeRen.ZeitmgmtStdZettel.Pages;
    
    
    internal class CTabHeaderCtrlItem_BautagebuchZeiten : CTabHeaderCtrlItem_Zeiten
    {
        
        private XmlElementPersonalItem m_Personal;
        
        private CBautagebuchDoc m_BautagebuchDoc;
        
        /// <summary>
        /// The diary document must be non-null, because every check below except HabeInputRegie
        /// reads its m_bRegiemodus flag.
        /// </summary>
        public CTabHeaderCtrlItem_BautagebuchZeiten(CBautagebuchDoc _BautagebuchDoc, CStdZettelView_EditBase _Parent, XmlElementPersonalItem _Personal) : 
                base(_Parent)
        {
            this.m_Personal = _Personal;
            this.m_BautagebuchDoc = _BautagebuchDoc;
        }
        
        /// <summary>
        /// Returns false regardless of mode or access rights, so this tab never shows the Regie
        /// input.
        /// </summary>
        protected override bool HabeInputRegie()
        {
            return false;
        }
        
        protected override bool HabeInputU12()
        {
            // Regie mode wins over the access right; only outside it does m_bZeitfeld_UebStd125
            // decide. The next four overrides follow the same pattern with their own flags.
            if (this.m_BautagebuchDoc.m_bRegiemodus)
            {
                return false;
            }
            return CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeitfeld_UebStd125.m_Value;
        }
        
        protected override bool HabeInputU25()
        {
            if (this.m_BautagebuchDoc.m_bRegiemodus)
            {
                return false;
            }
            return CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeitfeld_UebStd25.m_Value;
        }
        
        protected override bool HabeInputFreieEingabe1()
        {
            if (this.m_BautagebuchDoc.m_bRegiemodus)
            {
                return false;
            }
            return CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeitfeld_FreieEingabe1.m_Value;
        }
        
        protected override bool HabeInputFreieEingabe2()
        {
            if (this.m_BautagebuchDoc.m_bRegiemodus)
            {
                return false;
            }
            return CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeitfeld_FreieEingabe2.m_Value;
        }
        
        protected override bool HabeInputAusloese()
        {
            if (this.m_BautagebuchDoc.m_bRegiemodus)
            {
                return false;
            }
            return CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bZeitfeld_Ausloese.m_Value;
        }
    }
}
