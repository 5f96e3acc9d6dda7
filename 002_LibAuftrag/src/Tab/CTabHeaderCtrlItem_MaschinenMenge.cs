/*
 * Quantity tab for recording a machine in the site diary. It shows the machine chosen on the
 * sibling machine tab above a formula-capable number input. Each value the input reports is stored
 * in m_Menge. HasData first runs the input's own OK check and then requires a non-zero amount.
 * Both OnShow and OnReEnter read the parent's machine tab selection, so that tab must have set
 * m_SelMat before this tab is displayed.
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
using PelbeRen.ZeitmgmtBase.DocView;

namespace LibAuftrag.Tab
{
	//===============================================================================================
	//===============================================================================================
	internal class CTabHeaderCtrlItem_MaschinenMenge : ObbeNex.Controls.CTabHeaderCtrlItem, ObbeNex.Pages.ITabbedDialogBaseTab
    {
        /// <summary>
        /// Parent view, used to reach the machine selection tab.
        /// </summary>
        private DocView.CBautagebuchMaschinenEingabeView m_Parent;
        private CDialogDoubleInputDirectFormel  m_Input;
        private Label                   m_MatLabel;

        /// <summary>
        /// Null until the input raises OnNewValue. After that it keeps the last reported value.
        /// </summary>
        internal double?                m_Menge;

		//===========================================================================================
		public CTabHeaderCtrlItem_MaschinenMenge(DocView.CBautagebuchMaschinenEingabeView _Parent)
            : base("Menge", null)
		{
            m_Parent = _Parent;
            m_Input = new CDialogDoubleInputDirectFormel("", "", "", "Wert eingeben", false);
            // Decimal places come from XmlElementVerbrauchteMaschine.m_AnzahlNK.
            // DoSupportVorzeichen is called here, unlike in the material quantity tab.
            m_Input.m_AnzahlNachkommastellen = XmlElementVerbrauchteMaschine.m_AnzahlNK;
            m_Input.DoSupportVorzeichen();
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
            // Blocks on the input's asynchronous check and passes its error message through
            // unchanged.
            System.Threading.Tasks.Task<CSuccessResult> CanClose = m_Input.CanCloseDialogWithOK();
            CanClose.Wait();
            if (!CSuccessResult.Success(CanClose.Result))
            {
                Fehlermeldung = CSuccessResult.GetFehlermeldung(CanClose.Result);
                return false;
            }

			// Null or exactly 0 is rejected. Any other value, including a negative one such as
			// -2.5, passes.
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
            // Dereferences m_SelMat directly, so it depends on the machine tab's HasData having
            // stored a selection.
            m_MatLabel.Text = m_Parent.m_Tab_MaschinenWahl.m_SelMat.GetText();
            // Uses the machine's unit (m_XmlEinheit) as the unit text of the input.
            m_Input.UpdateTexte("Menge", "", m_Parent.m_Tab_MaschinenWahl.m_SelMat.m_Item.m_XmlEinheit.Value, "", true);
        }
        //===========================================================================================
        public override void OnReEnter()
        {
            // On re-entry only the texts are refreshed. The input's OnShow is not called again.
            UpdateLabel();
		}

        //===========================================================================================
        public override void OnShow()
        {
            // The label and unit are set first, then the input is shown.
            UpdateLabel();
            m_Input.OnShow();
        }

        //===========================================================================================
    }
}
