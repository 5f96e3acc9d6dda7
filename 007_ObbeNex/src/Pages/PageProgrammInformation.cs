using System.Collections.Generic;
using ObbeNex.Controls;
using ObbeNex.DocView;
using Xamarin.Forms;

namespace ObbeNex.App
{
    /// <summary>
    /// Name and version of the running app, set once by the app at its start.
    /// </summary>
    public static class CProgrammInformation
    {
        public static Application m_Application;
        public static string m_Name = "";
        public static string m_Version = "";

        public static void Set(Application _Application, string _Name, string _Version)
        {
            m_Application = _Application;
            m_Name = _Name;
            m_Version = _Version;
        }
    }
}

namespace ObbeNex.Pages
{
    /// <summary>
    /// A tab of the program information page.
    /// </summary>
    public abstract class PageProgrammInformationTab : CTabHeaderCtrlItem_FrameContentList
    {
        public PageProgrammInformationTab(PageBaseWithProgress _Parent, string _Title) : base(_Parent, _Title)
        {
        }
    }

    /// <summary>
    /// The main tab: app name and version and the device it runs on.
    /// </summary>
    class PageProgrammInformationTab_Main : PageProgrammInformationTab
    {
        public PageProgrammInformationTab_Main(PageBaseWithProgress _Parent) : base(_Parent, "Programm")
        {
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "Programm", ObbeNex.App.CProgrammInformation.m_Name));
            content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "Version", ObbeNex.App.CProgrammInformation.m_Version));
            content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "Gerät", Device.RuntimePlatform + " " + Device.Idiom));
        }
    }

    /// <summary>
    /// Program information in tabs. The app registers once which tabs it shows (it usually starts
    /// with AddTabMain); without a registration only the main tab is shown.
    /// </summary>
    public class PageProgrammInformation : PageBaseWithProgress
    {
        public delegate void T_AddTabsFct(PageProgrammInformation Parent, List<CTabHeaderCtrlItem> Tabs);
        static T_AddTabsFct m_AddTabsFct;
        CTabHeaderCtrl m_TabHeaderCtrl;

        public static bool HasRegisteredAddTabsFct()
        {
            return m_AddTabsFct != null;
        }

        public static void RegisterAddTabsFct(T_AddTabsFct AddTabsFct)
        {
            m_AddTabsFct = AddTabsFct;
        }

        public void AddTabMain(List<CTabHeaderCtrlItem> Tabs)
        {
            Tabs.Add(new PageProgrammInformationTab_Main(this));
        }

        public override string GetPageSubTitle()
        {
            return "Programminformation";
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Tabs = new List<CTabHeaderCtrlItem>();
            if (m_AddTabsFct != null)
                m_AddTabsFct(this, Tabs);
            else
                AddTabMain(Tabs);
            m_TabHeaderCtrl = new CTabHeaderCtrl(Tabs, Tabs.Count > 0 ? Tabs[0] : null, this, T_ShowTabAs.Text);
            Parent.Children.Add(m_TabHeaderCtrl.GetMainView());
        }
    }
}
