using ObbeNex.Pages;

namespace ObbeNex.Base
{
    /// <summary>
    /// Data the app was started with (from a widget or a notification): once the main page is
    /// built, BehandleStart opens what the data points to.
    /// </summary>
    public abstract class CStartApplicationWithData
    {
        public abstract void BehandleStart(PageBaseWithProgress MainPage);
    }
}
