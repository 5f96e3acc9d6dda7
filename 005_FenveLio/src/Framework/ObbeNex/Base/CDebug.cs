using System.Diagnostics;

namespace ObbeNex.Base
{
    /// <summary>Checks that only report: a failed check is written to the debug output, the caller goes on.</summary>
    public static class CDebug
    {
        public static void Assert(bool Bedingung, string Meldung)
        {
            if (!Bedingung)
                Debug.WriteLine("Assert: " + Meldung);
        }
    }
}
