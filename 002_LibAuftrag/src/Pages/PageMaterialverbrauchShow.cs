/*
 * Shows one material consumption entry from the parent view's document. The constructor copies the
 * original entry into m_NewItem through CopyFromViaXml, and the display reads only that copy. The
 * original is kept for locating the entry in the document's material list. The content is a
 * quantity row with its unit, then the article rows for number, match code and two short texts.
 * Empty article fields are left out, and if all are empty a single "ändern" placeholder row is
 * shown. GetAction returns null and the edit hooks are empty here; the edit subclass fills them
 * in. Edit and delete shortcuts exist only if the parent allows editing. Edit swaps this page for
 * the edit page, and delete removes the entry after confirmation.
 */
using System.Collections.Generic;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Seite zu Material editieren oder löschen
	/// </summary>
	internal class PageMaterialverbrauchShow : CContentView
	{
		/// <summary>
		/// Working copy that is displayed and, in the edit subclass, changed.
		/// </summary>
		internal XmlElementVerbrauchtesMaterial	m_NewItem;
		/// <summary>
		/// The document's own entry; used to find the list position for delete and commit.
		/// </summary>
		protected XmlElementVerbrauchtesMaterial	m_OriginalItem;
		internal CBautagebuchMaterialView			m_Parent;
		//**********************************************************************************************
		internal PageMaterialverbrauchShow( CBautagebuchMaterialView _Parent, XmlElementVerbrauchtesMaterial _Item)
		{
			m_OriginalItem					= _Item;
			// Copying keeps the document entry unchanged until an edit is committed.
			m_NewItem						= new XmlElementVerbrauchtesMaterial();
			m_NewItem.					CopyFromViaXml( _Item);

			m_Parent						= _Parent;
		}
		protected virtual void AddEditAndDeleteShortcut()
		{
			// Without edit rights no shortcut is added.
			if ( m_Parent.KannEditieren())
			{
				AddShortcutImageButton		( "ic_edit.png", OnEdit);
				AddShortcutImageButton		( "trash.png", OnDelete);
			}
		}

		protected override void AddShortcutMenueEintraege()
		{
			base.AddShortcutMenueEintraege	();
			AddEditAndDeleteShortcut		();
		}

		//**********************************************************************************************
		protected virtual System.Action GetAction(System.Action act) { return null; }

		private async void OnEdit()
		{
			// The edit page opens first, then this page leaves the navigation stack, so going back
			// does not show the outdated display.
			StartNewPage					( new PageMaterialverbrauchEdit( m_Parent, m_OriginalItem));
			Navigation.RemovePage			( this);
		}
		//**********************************************************************************************
		private async void OnDelete()
		{
			int Index	= m_Parent.m_BautagebuchDoc.m_MaterialVerbrauch.GetList().IndexOf	( m_OriginalItem);
			// If the entry is not in the list, the method returns before asking.
			if ( Index < 0) return;
			if ( await DisplayAlert( "Information", "Wirklich diesen Eintrag löschen?", "Ja", "Nein") == false)
				return;
			// Removes the entry, flags the document modified, then closes the page.
			m_Parent.m_BautagebuchDoc.m_MaterialVerbrauch.GetList().RemoveAt( Index);
			m_Parent.m_BautagebuchDoc.SetModified();
			await CloseNow					();
		}
		//**********************************************************************************************
		protected string GetVerbrauchAsString()
		{
			// Always two decimals, the same count the edit dialog uses.
			return CCommon.FormatLocale_OhneNullenAmEnde		( m_NewItem.m_XmlVerbrauchteMenge.Value, 2, true);
		}
		//**********************************************************************************************
		private void GetFrameContentList_Menge( List<CFrameContent> content)
		{
			List <CFrameContent_ActionListItem>	Actions	= new List<CFrameContent_ActionListItem>();

			// Value and unit are joined with a space, e.g. "12" and "m" give "12 m".
			Actions.Add	( new CFrameContent_ActionListItem( "Menge", string.Format( "{0} {1}", GetVerbrauchAsString(), m_NewItem.m_XmlMasseinheit.Value), GetAction( OnEditMenge), false));
			content.Add	( new CFrameContent_ActionList		( this, Actions));
		}
		//**********************************************************************************************
		private void AddArtikelAction( string Title, string strText, List <CFrameContent_ActionListItem> Actions)
		{
			// Empty fields add no row, so only filled article data is shown.
			if ( string.IsNullOrEmpty( strText))
				return;
			Actions.Add( new CFrameContent_ActionListItem( Title, strText, GetAction( OnEditArtikel), false));
		}

		private void GetFrameContentList_Artikel( List<CFrameContent> content)
		{
			List <CFrameContent_ActionListItem>	Actions	= new List<CFrameContent_ActionListItem>();
			// Rows follow this order; each row gets the same article edit action.
			AddArtikelAction( "Artikelnr",	m_NewItem.m_XmlArtikelnummer.Value, Actions);
			AddArtikelAction( "Matchcode",	m_NewItem.m_XmlMatchcode.Value, Actions);
			AddArtikelAction( "Kurztext1",	m_NewItem.m_XmlKurztext1.Value, Actions);
			AddArtikelAction( "Kurztext2",	m_NewItem.m_XmlKurztext2.Value, Actions);
			// If all four fields are empty, one placeholder row is added so the block is never
			// empty.
			if ( Actions.Count == 0)
				AddArtikelAction( "Artikel",	"ändern", Actions);


			content.Add	( new CFrameContent_ActionList( this, Actions));
		}
		//**********************************************************************************************
		protected override void GetFrameContentList( List<CFrameContent> content)
		{
			// Quantity block first, article block second.
			GetFrameContentList_Menge		( content);

			GetFrameContentList_Artikel		( content);
		}

		//**********************************************************************************************
		protected virtual void OnEditMenge(){}
		//**********************************************************************************************
		protected virtual void OnEditArtikel(){}

		//**********************************************************************************************
		public override string GetPageSubTitle() => "Anzeige";


		CHinweisRegiestundenHelper m_HinweisRegiestunden;
		protected override void AddContent(bool bIsHoriz, StackLayout Parent)
		{
			// The base content is built only through the callback handed to the helper, which is
			// kept in m_HinweisRegiestunden.
			CHinweisRegiestundenHelper.AddContent( ref m_HinweisRegiestunden, Parent, m_Parent.m_BautagebuchDoc, ()=>
			{
				base.AddContent( bIsHoriz, Parent);
			});
		}
	}
}
