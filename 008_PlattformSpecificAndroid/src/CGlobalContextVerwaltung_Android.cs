using Android.Content;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// The Android context the app was last shown in (the main activity records itself when it is
    /// created and each time it comes to the front), for code that has no context of its own.
    /// </summary>
    public static class CGlobalContextVerwaltung_Android
    {
        private static volatile Context m_LastContext;

        public static void SetLastContext(Context _Context)
        {
            m_LastContext = _Context;
        }

        /// <summary>Null until an activity has recorded itself.</summary>
        public static Context GetLastContext()
        {
            return m_LastContext;
        }
    }
}
