/*
 * Builds a single tab titled "Planung ändern" that asks whether a planning change applies only to
 * the given entry's date or to the whole plan. Both radio buttons share the group "Typ", so
 * checking one clears the other, and the date-only option starts checked. The tab returns itself
 * as its dialog tab, reports no error from HasData and always asks for data.
 */
namespace LibAuftrag.Tab
{
    using PelbeRen.BstPlaner.XMLElement;
    using ObbeNex.Base;
    using ObbeNex.Controls;
    using Xamarin.Forms;
    
    
    internal class CTabHeaderCtrlItem_BstPlaner_Option : CTabHeaderCtrlItem, global::ObbeNex.Pages.ITabbedDialogBaseTab, global::ObbeNex.Pages.ITabbedDialogBase
    {
        
        internal RadioButton m_RadioButtonNurDiesenEintrag;
        
        internal RadioButton m_RadioButtonFuerAlle;
        
        public CTabHeaderCtrlItem_BstPlaner_Option(XmlElementBstPlaner ViaBstPlaner) : 
                base("Planung ändern", null)
        {
            // The caption embeds the planner entry's date value, so ViaBstPlaner must be non-null.
            this.m_RadioButtonNurDiesenEintrag = new RadioButton
            {
                Content = ("nur am " + ViaBstPlaner.m_XmlDatum.Value),
                GroupName = "Typ",
                IsChecked = true,
            };
            this.m_RadioButtonFuerAlle = new RadioButton
            {
                Content = "für gesamte Planung",
                GroupName = "Typ",
            };
            this.m_Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    CCommon.CreateLabel("Änderung"),
                    this.m_RadioButtonNurDiesenEintrag,
                    this.m_RadioButtonFuerAlle,
                },
            };
        }
        
        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }
        
        /// <summary>
        /// Nothing is validated here; the message is set empty and success is returned.
        /// </summary>
        public bool HasData(out string Fehlermeldung)
        {
            Fehlermeldung = "";
            return true;
        }
        
        public bool NeedData()
        {
            return true;
        }
    }
}
