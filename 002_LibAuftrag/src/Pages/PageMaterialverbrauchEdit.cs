/*
 * Edit page for one material consumption entry, built on the material display page. It hides the
 * edit and delete shortcuts, and returns the real handler from GetAction so the quantity and
 * article rows respond to taps. Changes go into m_NewItem, either through the quantity dialog or
 * from a material selection view that calls back SetModified. When PageOkCancelHelper commits
 * through OnUpdateData, the copy is written back into the original entry and the document is
 * flagged modified. This happens only if that entry is still in the document's material list.
 */
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using Xamarin.Forms;


namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Seite zum Material editieren oder löschen
	/// </summary>
	internal class PageMaterialverbrauchEdit : PageMaterialverbrauchShow
	{
		/// <summary>
		/// Built with OnUpdateData as the commit callback.
		/// </summary>
		internal PageOkCancelHelper				m_OkCancelHelper;
		//**********************************************************************************************
		internal PageMaterialverbrauchEdit( CBautagebuchMaterialView _Parent, XmlElementVerbrauchtesMaterial _Item)
			: base( _Parent,_Item)
		{
			m_OkCancelHelper	= new PageOkCancelHelper( this, OnUpdateData);
		}
		//**********************************************************************************************
		protected override void AddEditAndDeleteShortcut()
		{
		}
		//**********************************************************************************************
		protected new System.Threading.Tasks.Task<CSuccessResult> OnUpdateData()
		{
			int Index	= m_Parent.m_BautagebuchDoc.m_MaterialVerbrauch.GetList().IndexOf	( m_OriginalItem);
			// An entry removed from the list in the meantime is not written back, yet OK is still
			// returned.
			if ( Index >= 0)
			{
				m_OriginalItem.CopyFromViaXml				( m_NewItem);
				m_Parent.m_BautagebuchDoc.SetModified			();
			}
			return System.Threading.Tasks.Task.FromResult( CSuccessResult.OK());
		}
		//**********************************************************************************************
		protected override System.Action GetAction( System.Action act)
		{
			return act;
		}
		//**********************************************************************************************
		internal void SetModified()
		{
			// Both the selection views and the quantity dialog use this; the work runs on the UI
			// thread so OK and the rows refresh together.
			Device.BeginInvokeOnMainThread
			(
				() =>
				{
					m_OkCancelHelper.SetModified( true);
					UpdateUI();
				}
			);
		}
		//**********************************************************************************************
		protected override void OnEditMenge()
		{
			CDialogDoubleInputDirect Dialog	= new CDialogDoubleInputDirectFormel( "Menge", GetVerbrauchAsString(), m_NewItem.m_XmlMasseinheit.Value, "Wert eingeben");
			// Fixed at two decimals, matching the formatting in GetVerbrauchAsString.
			Dialog.m_AnzahlNachkommastellen	= 2;
			Dialog.OnNewValue				+= ( o, e) => 
			{
				// Changes only the working copy; the document entry waits for OK.
				m_NewItem.m_XmlVerbrauchteMenge.Value	= e;
				SetModified						();
			};
			Dialog.DoSupportVorzeichen		();
			ShowDialog						( Dialog);

		}
		protected override void OnEditArtikel()
		{
			// Without a Leistung guid the general material choice opens. Otherwise the first
			// Leistung whose guid matches case-insensitively opens the bound view.
			if ( string.IsNullOrEmpty( m_OriginalItem.m_XmlLeistungGuid.Value))
			{
				StartNewPage( new CEdit_BautagebuchMaterialWahl( this));
				return;
			}
			foreach	( XmlElementSingleLeistung Leistung	in m_Parent.m_BautagebuchDoc.m_MFAuftrag.m_Data.m_Leistungen.m_XmlLeistungen.GetList())
			{
				if ( CCompare.CompareNoCase( Leistung.m_XmlLeistungGuid.Value, m_OriginalItem.m_XmlLeistungGuid.Value) == 0)
				{
					StartNewPage( new CEdit_BucheMaterialAufLeistungView( this, Leistung, m_Parent.m_BautagebuchDoc));
					return;
				}
			}
			// Shown when no Leistung matches; no view opens and nothing changes.
			DisplayAlert					( "Achtung", "Zugehörige Leistung nicht gefunden.", "Ok");
		}


		//**********************************************************************************************
		public override string GetPageSubTitle() => "Ändern";
	}
}
