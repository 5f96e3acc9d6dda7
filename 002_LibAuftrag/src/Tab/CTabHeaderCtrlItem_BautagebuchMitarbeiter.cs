/*
 * Extends the staff selection tab with an "alle anzeigen" checkbox. When the box is checked, every
 * entry is listed instead of only the base filter's. Toggling it stores the texts of the currently
 * selected items as the initial selection and clears the cached data and the list source. It then
 * asks the header control to rebuild the current step's data. ShowMitAngInAuswahl keeps those
 * stored names visible even after the checkbox is unchecked. InitContent places the checkbox row
 * above the list view in the parent layout.
 */
namespace LibAuftrag.Tab
{
    using PelbeRen.ZeitmgmtBase.Pages;
    using PelbeRen.ZeitmgmtStdZettel.DocView;
    using PelbeRen.ZeitmgmtStdZettel.Pages;
    using ObbeNex.Base;
    using System.Collections.Generic;
    using Xamarin.Forms;
    
    
    internal class CTabHeaderCtrlItem_BautagebuchMitarbeiter : CTabHeaderCtrlItem_Mitarbeiter
    {
        
        private bool m_bAlleAnzeigen = false;
        
        private CheckBox m_bCheckBoxAlleAnzeigen;
        
        private StackLayout m_StackLayoutAlleAnzeigen;
        
        internal CTabHeaderCtrlItem_BautagebuchMitarbeiter(CStdZettelView_EditBase _Parent) : 
                base(_Parent)
        {
            this.m_bCheckBoxAlleAnzeigen = new CheckBox
            {
                IsChecked = this.m_bAlleAnzeigen,
            };
            this.m_bCheckBoxAlleAnzeigen.CheckedChanged += new System.EventHandler<CheckedChangedEventArgs>(this.OnCheckedChangedAlleAnzeigen);
            this.m_StackLayoutAlleAnzeigen = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Children =
                {
                    CCommon.CreateTextLabel("alle anzeigen"),
                    this.m_bCheckBoxAlleAnzeigen,
                },
            };
        }
        
        private async void OnCheckedChangedAlleAnzeigen(object sender, CheckedChangedEventArgs e)
        {
            this.m_bAlleAnzeigen = e.Value;
            // Without a header control nothing is reloaded; only the flag changes, and it takes
            // effect the next time the list is built.
            if ((this.m_TabHeaderCtrl != null))
            {
                // Selected texts are captured before the data is cleared, so they survive the
                // reload as the initial selection.
                List<string> CurSel = new List<string>();
                foreach (CNutzerSelItem Item in this.GetSelectedItems())
                {
                    CurSel.Add(Item.GetText());
                }
                this.SetInitialeSelection(CurSel);
                // Dropping the cached data and the list source makes the reload below rebuild the
                // list under the new filter.
                this.m_Data = null;
                this.m_ListView.ItemsSource = null;
                await this.m_TabHeaderCtrl.UpdateCurrentSchrittData();
            }
        }
        
        protected override bool ShowMitAngInAuswahl(string Name)
        {
            // Checks run in order: show-all first, then names from the initial selection, and the
            // base rule last. Names already selected therefore stay listed even if the base rule
            // would hide them.
            if (this.m_bAlleAnzeigen)
            {
                return true;
            }
            if (this.IstInInitialerSelection(Name))
            {
                return true;
            }
            return base.ShowMitAngInAuswahl(Name);
        }
        
        protected override void InitContent(StackLayout Parent)
        {
            // Uses the index of the last ListView among the children, or 0 if there is none. For
            // example, children [Label, ListView] give index 1, so the row is inserted directly
            // above the list.
            int iInsertPosition = 0;
            for (int i = 0; i < Parent.Children.Count; i = (i + 1))
            {
                if (Parent.Children[i] is ListView)
                {
                    iInsertPosition = i;
                }
            }
            Parent.Children.Insert(iInsertPosition, this.m_StackLayoutAlleAnzeigen);
            // The insert position is computed from the children present before base.InitContent
            // runs.
            base.InitContent(Parent);
        }
    }
}
