/*
 * Abstract page view that puts the subclass's content inside a vertical scroll area. AddContent
 * builds a filling vertical StackLayout and lets the subclass fill it through AddMainContent. It
 * then wraps that layout in a ScrollView and appends the ScrollView to Parent. GetFrameContentList
 * is overridden to add no frame content.
 */
using JobBasedPrgBase;
using JobBasedPrgBase.DocView;
using ObbeNex;
using PelbeRen.ZeitmgmtBase.DocView;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    abstract class CJobBasedViewBaseWithStartButtons : CJobBasedViewBase
    {

        public CJobBasedViewBaseWithStartButtons(CJobBasedDocBase _Doc) : base(_Doc)
        {
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            StackLayout MainContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
            };
            // The subclass fills MainContent before it goes into the ScrollView, and bIsHoriz is
            // passed through unchanged.
            AddMainContent(bIsHoriz, MainContent);

            ScrollView BackgroundMain = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = ScrollOrientation.Vertical,
                Content = MainContent
            };
            Parent.Children.Add(BackgroundMain);
        }
        /// <summary>
        /// Implementations receive the inner StackLayout as Parent, not the page's outer parent.
        /// </summary>
        protected abstract void AddMainContent(bool bIsHoriz, StackLayout Parent);

        /// <summary>
        /// Leaves the list untouched, so this view adds no frame content.
        /// </summary>
        protected override void GetFrameContentList(List<CFrameContent> content)
        {
        }
    }
}
