using Android.Content;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// The hand-over to the MFMobil (PelbeRen) app: when it is installed, CPlattformSpecific.m_ActionMFMobil starts
    /// it with an intent of ACTION carrying the command ("Terminnotiz", "iMail", "iMailDocChat"), the text and the
    /// ";"-joined documents; the MFMobil app's main activity reads them back.
    /// </summary>
    public static class CActionMFMobil_Android
    {
        public const string PAKET = "de.belnera.pelberen";
        public const string ACTION = PAKET + ".ERINNERUNG_ERSTELLEN";
        public const string EXTRA_BEFEHL = "Befehl";
        public const string EXTRA_TEXT = "Text";
        public const string EXTRA_DOKUMENTE = "Dokumente";

        public static void Init(Context _Context)
        {
            if (_Context.PackageManager.GetLaunchIntentForPackage(PAKET) == null)
            {
                CPlattformSpecific.m_ActionMFMobil = null;
                return;
            }
            CPlattformSpecific.m_ActionMFMobil = (Befehl, Text, Dokumente) =>
            {
                Intent Start = new Intent(ACTION).SetPackage(PAKET).AddFlags(ActivityFlags.NewTask)
                    .PutExtra(EXTRA_BEFEHL, Befehl).PutExtra(EXTRA_TEXT, Text).PutExtra(EXTRA_DOKUMENTE, Dokumente);
                try
                {
                    _Context.StartActivity(Start);
                }
                catch (ActivityNotFoundException ex)
                {
                    return ex.Message;
                }
                return "";
            };
        }
    }
}
