/*
 * Builds a framed dialog view on first request and reuses it afterwards, and wires its two buttons
 * to the parent page. Cancel closes the dialog through m_Parent. OK first awaits the overridable
 * CanCloseDialogWithOK check, then either closes the dialog or shows the check's error on the
 * parent. Content added later still appears, because the same StackLayout is placed in the view.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using ObbeNex.Pages;

namespace ObbeNex.Base
{
    /// <summary>
    /// A dialog shown over a page (PageBaseWithProgress.ShowDialog): a title, the content added
    /// with Add, and the buttons OK and Abbrechen. OK closes only when CanCloseDialogWithOK succeeds.
    /// </summary>
    public class CDialogBaseCtrl
    {
        /// <summary>
        /// Set from outside before showing; while it is null neither button closes anything and no
        /// error is shown.
        /// </summary>
        public PageBaseWithProgress m_Parent;
        protected string m_Title;
        protected bool m_bScrollable;
        private StackLayout m_MainContent = new StackLayout { Orientation = StackOrientation.Vertical };
        private View m_MainView;

        public CDialogBaseCtrl(string _Title, bool _bScrollable = true)
        {
            m_Title = _Title;
            m_bScrollable = _bScrollable;
        }

        /// <summary>The dialog's content area (above the buttons).</summary>
        public StackLayout GetMainContent()
        {
            return m_MainContent;
        }

        public void Add(View vw)
        {
            m_MainContent.Children.Add(vw);
        }

        /// <summary>
        /// Called each time the dialog is shown, after the parent is set.
        /// </summary>
        public virtual void OnShow()
        {
        }

        /// <summary>
        /// Called when the dialog is closed (OK or cancel).
        /// </summary>
        public virtual void OnClose()
        {
        }

        /// <summary>
        /// The default check succeeds at once, so OK always closes; overrides return a failure to
        /// keep the dialog open.
        /// </summary>
        public virtual Task<CSuccessResult> CanCloseDialogWithOK()
        {
            return Task.FromResult(CSuccessResult.OK());
        }

        public View GetMainView()
        {
            // The view is built only once, so changing m_Title or m_bScrollable afterwards does
            // not alter an already built view.
            if (m_MainView == null)
            {
                var Title = CCommon.CreateLabel(m_Title);
                Title.FontAttributes = FontAttributes.Bold;
                // A null or empty title hides the label instead of leaving a blank row.
                Title.IsVisible = !string.IsNullOrEmpty(m_Title);
                var BtnOK = new CStartButton("OK", OnOK).GetMainView();
                var BtnCancel = new CStartButton("Abbrechen", OnCancel).GetMainView();
                // Cancel is added first, so OK ends up on the right.
                var Buttons = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { BtnCancel, BtnOK } };
                View Content = m_MainContent;
                // Only the content scrolls; the title and the buttons stay outside the ScrollView.
                if (m_bScrollable)
                    Content = new ScrollView { Content = m_MainContent, VerticalOptions = LayoutOptions.FillAndExpand };
                m_MainView = new Frame
                {
                    BorderColor = CColors.m_MFBlau,
                    BackgroundColor = CColors.m_ColorWindowBackground,
                    CornerRadius = 5,
                    Margin = 8,
                    Padding = 6,
                    VerticalOptions = LayoutOptions.Center,
                    Content = new StackLayout { Children = { Title, Content, Buttons } }
                };
            }
            return m_MainView;
        }

        async void OnOK()
        {
            CSuccessResult Res = await CanCloseDialogWithOK();
            if (CSuccessResult.Success(Res))
            {
                m_Parent?.CloseDialog(this);
            }
            else if (Res != null && !string.IsNullOrEmpty(Res.Fehlermeldung) && m_Parent != null)
            {
                // A failure without a message keeps the dialog open silently.
                await CSuccessResult.ShowFehlermeldung(Res, m_Parent);
            }
        }

        protected virtual void OnCancel()
        {
            m_Parent?.CloseDialog(this);
        }
    }
}
