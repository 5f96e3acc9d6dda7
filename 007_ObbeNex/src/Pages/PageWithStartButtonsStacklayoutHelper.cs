/*
 * Concrete start-page helper that appends views to the children of a given StackLayout and reports
 * its last child as the last start view.
 */
namespace ObbeNex.Pages
{
    public class PageWithStartButtonsStacklayoutHelper : PageWithStartButtonsHelper
    {
		internal Xamarin.Forms.StackLayout m_Parent;

		public PageWithStartButtonsStacklayoutHelper(Xamarin.Forms.StackLayout _sl)
        {
            m_Parent = _sl;
        }

		public override void AddToStartViews(Xamarin.Forms.View vw)
		{
            m_Parent.Children.Add(vw);
		}

		public override Xamarin.Forms.View GetLastStartViews()
        {
            // An empty layout yields null, and AddFlatView then adds no leading line.
            if (m_Parent.Children.Count == 0)
                return null;

            return m_Parent.Children[m_Parent.Children.Count - 1];
        }
    }
}
