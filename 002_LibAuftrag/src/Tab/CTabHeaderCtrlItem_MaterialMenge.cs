/*
 * Quantity tab for recording a material in the site diary. A label shows the material chosen on
 * the parent's material tab, followed by a number input limited to 2 decimal places. Each value
 * the input reports is kept in m_Menge. HasData requires both the input's own OK check and a
 * non-zero amount. Both OnShow and OnReEnter read the material tab's m_SelMat, so a material must
 * have been chosen before this tab appears.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



using ObbeNex;
using ObbeNex.Controls;
using ObbeNex.Base;

using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.Nutzer.XMLElement;

using LibAuftrag.XMLElement;
using Tab = LibAuftrag.Tab;
using LibAuftrag.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.Material.XMLElement;
using ObbeNex.Pages;

namespace LibAuftrag.Tab
{
	//===============================================================================================
	//===============================================================================================
	internal class CTabHeaderCtrlItem_MaterialMenge : ObbeNex.Controls.CTabHeaderCtrlItem, ObbeNex.Pages.ITabbedDialogBaseTab
    {
        /// <summary>
        /// Parent view, used to reach the material selection tab.
        /// </summary>
        private DocView.CBautagebuchMaterialEingabeView m_Parent;
        private CDialogDoubleInputDirectFormel  m_Input;
        private Label                   m_MatLabel;

        /// <summary>
        /// Null until the input reports a value. After that it keeps the last value.
        /// </summary>
        internal double?                m_Menge;

		//===========================================================================================
		public CTabHeaderCtrlItem_MaterialMenge(DocView.CBautagebuchMaterialEingabeView _Parent)
            : base("Menge", null)
		{
            m_Parent = _Parent;
            m_Input = new CDialogDoubleInputDirectFormel("", "", "", "Wert eingeben", false);
            // Fixed at 2 decimals. DoSupportVorzeichen is not called here.
            m_Input.m_AnzahlNachkommastellen = 2;
            m_Input.OnNewValue += OnNewValue;

            m_MatLabel = CCommon.CreateTextLabel("");
            m_Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    m_MatLabel,
                    m_Input.GetMainContent()
                },
            };
        }

        //===========================================================================================
        private void OnNewValue(object sender, double e)
        {
            // The only place m_Menge is set.
            m_Menge = e;
        }

        //===========================================================================================
        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        //===========================================================================================
        // hat Daten, wird bei EndPage aufgerufen
        public bool HasData(out string Fehlermeldung)
        {
            // Blocks until the input's asynchronous check finishes and returns its error message
            // when the check fails.
            System.Threading.Tasks.Task<CSuccessResult> CanClose = m_Input.CanCloseDialogWithOK();
            CanClose.Wait();
            if (!CSuccessResult.Success(CanClose.Result))
            {
                Fehlermeldung = CSuccessResult.GetFehlermeldung(CanClose.Result);
                return false;
            }

			// Null or exactly 0 is rejected. For example, 0.00 fails and 1.25 passes.
			if (!m_Menge.HasValue || (m_Menge.Value==0))
			{
				Fehlermeldung = "Bitte geben Sie eine Menge ein.";
				return false;
			}
            Fehlermeldung = "";
            return true;
        }

        //===========================================================================================
        public bool NeedData()
        {
            return true;
        }

        //===========================================================================================
        private void UpdateLabel()
        {
            // Dereferences m_SelMat without a check, so it relies on the material tab having a
            // selection.
            m_MatLabel.Text = m_Parent.m_Tab_MaterialWahl.m_SelMat.GetText();
            // Uses the material's unit of measure as the unit text of the input.
            m_Input.UpdateTexte("Menge", "", m_Parent.m_Tab_MaterialWahl.m_SelMat.m_Item.m_XmlMasseinheit.Value, "", true);
        }
        //===========================================================================================
        public override void OnReEnter()
        {
            // Re-entry only refreshes the texts and does not call the input's OnShow.
            UpdateLabel();
		}

        //===========================================================================================
        public override void OnShow()
        {
            UpdateLabel();
            // The texts are updated before the input is shown.
            m_Input.OnShow();
        }

        //===========================================================================================
    }
}
