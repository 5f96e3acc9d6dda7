using LibAuftrag.DocView;
using LibAuftrag.Pages;
using ObbeNex.App;

namespace ValtaLix
{
    /// <summary>
    /// The order app: its main page first on the navigation stack; PelbeRen.App hands sleep and resume
    /// on to the pages of the stack. The program information names the order app, not PelbeRen.
    /// </summary>
    public class App : PelbeRen.App
    {
        public App() : base(new MainPageMFAutftrag())
        {
            _ = PelbeRen.Konfiguration.CKonfiguration.Current;
            CProgrammInformation.Set(this, new CMFAuftragDoc().GetProjektTitle(), typeof(App).Assembly.GetName().Version.ToString(3));
        }
    }
}
