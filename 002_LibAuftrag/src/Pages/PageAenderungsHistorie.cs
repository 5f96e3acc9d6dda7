/*
 * Shows a text passed in as a single label under the subtitle "Änderungshistorie"; the label is
 * built once and added on each AddContent call.
 */
using System;
using ObbeNex.DocView;
using ObbeNex.Base;

namespace LibAuftrag.Pages
{
	class PageAenderungsHistorie : CBaseView
	{
		Xamarin.Forms.Label m_LblText;
		internal PageAenderungsHistorie( string _Text )
		{
			m_LblText = ObbeNex.Base.CCommon.CreateTextLabel(_Text);
		}

		public override string GetPageSubTitle()
		{
			return "Änderungshistorie";
		}
        protected override void AddContent(Boolean bIsHoriz, Xamarin.Forms.StackLayout Parent)
        {
            Parent.Children.Add(m_LblText);
        }
    }
}
