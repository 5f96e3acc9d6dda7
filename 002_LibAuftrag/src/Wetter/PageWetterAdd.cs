/*
 * Page for adding weather to a construction diary. The base page loads weather for the diary's
 * order. On OK, the OK/Cancel helper calls OnUpdateData, which appends a copy of the loaded result
 * to the diary's weather list. UpdateUI marks the helper modified once weather items exist, so
 * there is something to commit. When several providers are available, a shortcut button lets the
 * user pick one, stores it as the weather display setting and reloads.
 */
namespace LibAuftrag.Wetter
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
    
    internal class PageWetterAdd : PageWetterFuerAuftrag
    {
        
        private global::LibAuftrag.DocView.CBautagebuchView m_BautagebuchView;
        
        private PageWetterShow m_PageWetterShow;
        
        internal global::ObbeNex.Base.PageOkCancelHelper m_OkCancelHelper;
        
        internal PageWetterAdd(global::LibAuftrag.DocView.CBautagebuchView _BautagebuchView, PageWetterShow _PageWetterShow) : 
                base((_BautagebuchView != null ? _BautagebuchView.m_Bautagebuch.m_MFAuftrag : null))
        {
            this.m_BautagebuchView = _BautagebuchView;
            this.m_PageWetterShow = _PageWetterShow;
            // Registers OnUpdateData as the commit callback and turns off the cancel confirmation.
            this.m_OkCancelHelper = new global::ObbeNex.Base.PageOkCancelHelper(this, this.OnUpdateData);
            this.m_OkCancelHelper.m_bShowCancelMessage = false;
        }
        
        protected Task<global::ObbeNex.Base.CSuccessResult> OnUpdateData()
        {
            // Only a result with exactly one weather item can be stored. For example, a result
            // with 5 items, or no loaded data, returns an error and adds nothing.
            if ((this.m_XmlData_Wetter == null) || (this.m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlItemArray.GetList().Count != 1))
            {
                return Task.FromResult(global::ObbeNex.Base.CSuccessResult.Fehler("Es kann nur das aktuelle Wetter übernommen werden."));
            }
            // A missing station name is filled from the page's location label, so the stored entry
            // still names a place.
            if (string.IsNullOrEmpty(this.m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlStationName.Value))
            {
                this.m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlStationName.Value = this.m_LblOrt.Text;
            }
            // A new XmlAuftragWetterErgebnis is filled via CopyFromViaXml and appended to the
            // diary's weather array. The diary is then flagged modified.
            XmlAuftragWetterErgebnis XmlErgebnis = new XmlAuftragWetterErgebnis();
            XmlErgebnis.CopyFromViaXml(this.m_XmlData_Wetter.m_XmlWetterErgebnis, 1);
            this.m_BautagebuchView.m_Bautagebuch.m_XmlWetterArray.GetList().Add(XmlErgebnis);
            this.m_BautagebuchView.m_Bautagebuch.SetModified(true);
            return Task.FromResult(global::ObbeNex.Base.CSuccessResult.OK(null));
        }
        
        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
        }
        
        protected override void UpdateUI()
        {
            base.UpdateUI();
            // Marks the helper modified only when at least one weather item was loaded; with zero
            // items it is left unchanged.
            if ((this.m_XmlData_Wetter != null) && (this.m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlItemArray.GetList().Count > 0))
            {
                this.m_OkCancelHelper.SetModified(true);
            }
        }
        
        protected override void AddShortcutMenueEintraege()
        {
            // The provider button appears only when there is a real choice, meaning two or more
            // available providers.
            if ((this.m_XmlData_Wetter != null) 
                        && (this.m_XmlData_Wetter.m_XmlVerfuegbareProvider.GetList().Count > 1))
            {
                this.AddShortcutImageButton("img_convul.png", new System.Action(this.OnConfigProvider));
            }
            base.AddShortcutMenueEintraege();
        }
        
        private void OnConfigProvider()
        {
            List<string> ProviderNames = new List<string>();
            foreach (global::FenveLio.Wetter.XmlWetterProvider Provider in this.m_XmlData_Wetter.m_XmlVerfuegbareProvider.GetList())
            {
                ProviderNames.Add(Provider.m_XmlName.Value);
            }
            // Lists the provider names with the stored provider preselected. The callback writes
            // the choice to the global weather display setting and reloads this page.
            this.ShowDialog(new global::ObbeNex.Base.CDialogStringPickerEx(ProviderNames, "Wetterprovider", global::FenveLio.Wetter.PageWetterDarstellungDaten.Current.m_PropWetterProvider.GetValueAsString(), false, async (string ProviderName) =>
            {
                global::FenveLio.Wetter.PageWetterDarstellungDaten.Current.m_PropWetterProvider.SetValueFromString(ProviderName);
                await this.Reload();
                return global::ObbeNex.Base.CSuccessResult.OK(null);
            }));
        }
    }
}
