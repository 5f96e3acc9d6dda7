using System.IO;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;

namespace PlattformSpecific.Android
{
    /// <summary>
    /// Tells the portable layer (CPlattformSpecific) what an Android device offers: files go to other apps
    /// as content URIs of the app's own provider (share and e-mail as a send intent, opening as a view
    /// intent), and the battery-optimisation and notification state come from the power manager and the
    /// notification manager. Each asks the context the app was last shown in.
    /// </summary>
    public static class CPlattformSpecific_Android
    {
        public static void Init()
        {
            CPlattformSpecific.m_ActionDateiUebergabe = DateiUebergeben;
            CPlattformSpecific.m_FctBatteryOptimizationAngeschaltet = () =>
            {
                Context Ctx = CGlobalContextVerwaltung_Android.GetLastContext();
                return !((PowerManager)Ctx.GetSystemService(Context.PowerService)).IsIgnoringBatteryOptimizations(Ctx.PackageName);
            };
            CPlattformSpecific.m_FctNotificationAngeschaltet = () => NotificationManagerCompat.From(CGlobalContextVerwaltung_Android.GetLastContext()).AreNotificationsEnabled();
        }

        private static string DateiUebergeben(T_DateiUebergabe Art, string FullFilename)
        {
            global::Android.Net.Uri Uri = CFileContentProviderBase.GetUriForFile(FullFilename);
            if (Uri == null)
            {
                return "Die Datei liegt nicht im Datenordner der App: " + FullFilename;
            }
            string Typ = Path.GetExtension(FullFilename).ToLowerInvariant() == ".pdf" ? "application/pdf" : "application/octet-stream";
            Intent Absicht;
            if (Art == T_DateiUebergabe.ExternOeffnen)
            {
                Absicht = new Intent(Intent.ActionView).SetDataAndType(Uri, Typ);
            }
            else
            {
                Absicht = new Intent(Intent.ActionSend).SetType(Art == T_DateiUebergabe.EMail ? "message/rfc822" : Typ).PutExtra(Intent.ExtraStream, Uri);
            }
            CGlobalContextVerwaltung_Android.GetLastContext().StartActivity(Absicht);
            return "";
        }
    }
}
