using System.Reflection;
using ObbeNex.Base;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// A start screen: the subclass adds texts and buttons in AddStartViews, which runs on every
    /// content build (also each time the page appears again, so buttons follow changed rights).
    /// Below the list, the time of the data state is shown when GetDatenstandTime gives one.
    /// </summary>
    public abstract class PageWithStartButtons : PageBaseWithProgress
    {
        /// <summary>
        /// The helper puts every start view into this page's list, with the page's spacing,
        /// margins and image resources.
        /// </summary>
        class CStartbuttonsHelper : PageWithStartButtonsHelper
        {
            readonly PageWithStartButtons m_Page;

            public CStartbuttonsHelper(PageWithStartButtons _Page)
            {
                m_Page = _Page;
            }

            public override void AddToStartViews(View vw)
            {
                m_Page.m_StartViews.Children.Add(vw);
            }

            public override View GetLastStartViews()
            {
                var Children = m_Page.m_StartViews.Children;
                return Children.Count > 0 ? Children[Children.Count - 1] : null;
            }

            public override string GetResName(string IconID) { return m_Page.GetResName(IconID); }
            public override Assembly GetResAssembly() { return m_Page.GetResAssembly(); }
            public override int GetSeparatorHeight() { return m_Page.GetSeparatorHeight(); }
            public override void InitMargin(View vw) { m_Page.InitMargin(vw); }
        }

        public PageWithStartButtonsHelper m_StartbuttonsHelper;
        StackLayout m_StartViews = new StackLayout();

        public PageWithStartButtons()
        {
            m_StartbuttonsHelper = new CStartbuttonsHelper(this);
        }

        protected abstract void AddStartViews();

        public virtual string GetResName(string IconID) { return ""; }

        /// <summary>When the page's data was last fetched; shown in the menu when there is one.</summary>
        protected virtual CDatenstandInfo GetDatenstandInfo()
        {
            return null;
        }

        public virtual Assembly GetResAssembly() { return null; }
        public virtual int GetSeparatorHeight() { return 1; }
        public virtual int GetButtonListSpacing() { return 0; }
        public virtual void InitMargin(View vw) { vw.Margin = new Thickness(4, 4, 4, 4); }

        /// <summary>
        /// The time of the data state as text, or null when there is none to show.
        /// </summary>
        public virtual string GetDatenstandTime() { return null; }

        public Label AddStartTextBold(string Text) { return m_StartbuttonsHelper.AddStartTextBold(Text); }
        public Label AddStartTextNormal(string Text) { return m_StartbuttonsHelper.AddStartTextNormal(Text); }
        public void AddStartAbstand() { m_StartbuttonsHelper.AddStartAbstand(); }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            m_StartViews = new StackLayout { Spacing = GetButtonListSpacing() };
            m_StartbuttonsHelper.m_bStartAbstand = true;
            AddStartViews();
            Parent.Children.Add(new ScrollView { Content = m_StartViews, VerticalOptions = LayoutOptions.FillAndExpand });
            string Datenstand = GetDatenstandTime();
            if (!string.IsNullOrEmpty(Datenstand))
            {
                Label Lbl = CCommon.CreateTextLabel("Datenstand: " + Datenstand);
                Lbl.FontSize = PageWithStartButtonsHelper.DefaultTextFontSize;
                Lbl.HorizontalTextAlignment = TextAlignment.End;
                Parent.Children.Add(Lbl);
            }
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            CDatenstandInfo Info = GetDatenstandInfo();
            if (Info != null)
                AddMenuButton("Datenstand", async () => await DisplayAlert("Datenstand", Info.GetAlsText(), "OK"));
            AddMenuButton("Programminformation", () => StartNewPage(new PageProgrammInformation()));
        }
    }
}
