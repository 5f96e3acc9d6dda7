using System.Threading.Tasks;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A page that is not the view of a document: the base page with toolbar, menu, progress and
    /// dialogs (PageBaseWithProgress) as it is.
    /// </summary>
    public class CBaseView : PageBaseWithProgress
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Device.BeginInvokeOnMainThread(async () => await OnAfterAppearing());
        }

        /// <summary>Runs on the UI thread once the page has appeared (e.g. to fill and focus an editor).</summary>
        protected virtual Task OnAfterAppearing()
        {
            return Task.CompletedTask;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Popped pages lose their parent; a page only covered by a new one keeps it.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Parent == null)
                    OnPostPoppedFromNavigation();
            });
        }

        /// <summary>Runs after the page was removed from the navigation (closed or "back").</summary>
        protected virtual void OnPostPoppedFromNavigation()
        {
        }

        /// <summary>On iOS the keyboard covers the lower half: while View has the focus it takes only half the page height.</summary>
        protected void SetShrinkForIOSKeyboard(View View)
        {
            if (Device.RuntimePlatform != Device.iOS)
                return;
            View.Focused += (s, e) => View.HeightRequest = Height / 2;
            View.Unfocused += (s, e) => View.HeightRequest = -1;
        }
    }
}
