using LibAuftrag.Pages;

namespace ValtaLix
{
    /// <summary>
    /// The order app: its main page first on the navigation stack; PelbeRen.App hands sleep and resume
    /// on to the pages of the stack.
    /// </summary>
    public class App : PelbeRen.App
    {
        public App() : base(new MainPageMFAutftrag())
        {
        }
    }
}
