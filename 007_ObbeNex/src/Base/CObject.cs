using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObbeNex
{
    /// <summary>Debug checks, trace output and the app-wide yes/no question.</summary>
    public static class CObject
    {
        /// <summary>A failed check is written to the trace (the app goes on).</summary>
        public static void ASSERT(bool bCondition)
        {
            if (!bCondition)
                Trace.WriteLine("ASSERT failed:\n" + new StackTrace(1, true));
        }

        public static void TraceDebug(string Format, params object[] Args)
        {
            Debug.WriteLine(Args == null || Args.Length == 0 ? Format : string.Format(Format, Args));
        }

        /// <summary>Asks on the app's main page; true when the user picks the Yes button.</summary>
        public static Task<bool> DoAlertYesNo(string Title, string Message, string Yes, string No)
        {
            return Application.Current.MainPage.DisplayAlert(Title, Message, Yes, No);
        }
    }
}
