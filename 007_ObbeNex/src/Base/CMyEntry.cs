using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// The project's single-line text entry, created through CCommon.CreateEntry.
    /// </summary>
    public class CMyEntry : Entry
    {
    }
}
