/*
 * Provides the material selection used while editing a consumption entry. The quantity tab is
 * turned off because the edit page edits the quantity itself. On commit, the chosen material is
 * copied into the edit page's working copy and that page is flagged modified. The original entry
 * only changes when the edit page commits.
 */
using System.Threading.Tasks;
using LibAuftrag.DocView;
using ObbeNex.Base;

namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Editieren/Hinzufügen für Material im Bautagebuch über Material Wahl
	/// </summary>
	internal class CEdit_BautagebuchMaterialWahl : CBautagebuchMaterialEingabeView
	{
		private PageMaterialverbrauchEdit m_Edit;
		//**********************************************************************************************
		public CEdit_BautagebuchMaterialWahl( PageMaterialverbrauchEdit _Edit) : base( _Edit.m_Parent.m_BautagebuchDoc)
		{
			m_Edit							= _Edit;
			// Quantity is edited through the edit page's own dialog, so this view offers only the
			// material choice.
			m_bHasTabMenge					= false;
		}

		//**********************************************************************************************
		protected override Task<CSuccessResult> OnUpdateData()
		{
			// trage Materialbeschreibung
			m_Edit.m_NewItem.CopyFromViaXml( m_Tab_MaterialWahl.m_SelMat.m_Item);
			// Queues the OK state and a UI refresh on the edit page; the document itself is not
			// touched here.
			m_Edit.SetModified();
			return Task.FromResult( CSuccessResult.OK());
		}
	}
}
