/*
 * Shows a list of note strings read-only. A vertical stack sits inside a vertically scrolling
 * view; a blank label comes first, then each note as a label followed by a horizontal line. The
 * list is stored by reference and read only when the content is built. An empty list shows only
 * the blank spacer label.
 */
using System.Collections.Generic;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Dialog um vorhandene Notizen darzustellen
	/// </summary>
	internal class PageNotizen : CBaseView
	{
		/// <summary>
		/// Held by reference; it is first read in AddContent, not in the constructor.
		/// </summary>
		private List<string> m_Notizen;
		//**********************************************************************************************
		public PageNotizen( List<string> _Notizen)
		{
			m_Notizen						= _Notizen;
		}

		//**********************************************************************************************
		protected override void AddContent(bool bIsHoriz, StackLayout MainParent)
		{
			StackLayout Content	= new StackLayout() {
				VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation		= StackOrientation.Vertical
			};
			// The scroll view wraps the stack, so long notes or many notes stay reachable.
			ScrollView scvMain				= new ScrollView() {VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = ScrollOrientation.Vertical, Content = Content};
			MainParent.Children.Add			( scvMain);

			// Blank label that puts space above the first note.
			Content.Children.Add			( CCommon.CreateTextLabel(" "));

			// Each note gets its own label and a separator line; a null list would throw here in
			// foreach.
			foreach ( string Txt in m_Notizen)
			{
				Content.Children.Add			( CCommon.CreateTextLabel( Txt));
				Content.Children.Add			( new CHorizontalLine());
			}
		}


		//**********************************************************************************************
		public override string GetPageSubTitle() => "Notizen";
	}
}
