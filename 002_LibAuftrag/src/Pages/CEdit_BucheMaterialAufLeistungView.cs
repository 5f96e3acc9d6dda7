/*
 * Provides material selection bound to one Leistung and reached from the edit page. The quantity
 * tab is hidden. On commit, the selected material is copied into the edit page's working copy,
 * which is then flagged modified. The document entry changes only when the edit page commits.
 */
using System.Threading.Tasks;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Editieren/Hinzufügen für Material im Bautagebuch
	/// </summary>
	internal class CEdit_BucheMaterialAufLeistungView : CBucheMaterialAufLeistungView
	{
		PageMaterialverbrauchEdit m_Edit;
		//**********************************************************************************************
		public CEdit_BucheMaterialAufLeistungView( PageMaterialverbrauchEdit _Edit, XmlElementSingleLeistung _Item, CBautagebuchDoc _BautagebuchDoc)
			: base( _Edit, _Item, _BautagebuchDoc, false)
		{
			m_Edit							= _Edit;

			// The edit page keeps quantity editing, so this view shows only the material choice.
			m_bHasTabMenge					= false;
		}
		//**********************************************************************************************
		protected override Task<CSuccessResult> OnUpdateData()
		{
			// trage Materialbeschreibung
			m_Edit.m_NewItem.CopyFromViaXml( m_Tab_MaterialWahl.m_SelMat.m_Item);
			// Marks only the edit page as modified; the original entry stays unchanged until that
			// page's OK.
			m_Edit.SetModified();
			return Task.FromResult( CSuccessResult.OK());
		}
	}
}
