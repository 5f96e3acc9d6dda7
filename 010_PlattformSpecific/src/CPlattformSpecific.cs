using System;
using PlattformSpecific.PDF;

namespace PlattformSpecific
{
    /// <summary>
    /// What the device the app runs on offers. Current describes this machine: no battery optimisation,
    /// notifications (toasts) on, PDF pages rendered as images but no PDF view, no external app to open files, and the MFMobil
    /// app only when a host registers it in m_ActionMFMobil.
    /// </summary>
    public class CPlattformSpecific
    {
        public static CPlattformSpecific Current { get; } = new CPlattformSpecific();

        public CPDF_PlattformSpecific m_PDF = new CPDF_PlattformSpecific();
        /// <summary>Font family of the platform's text controls; "" uses the default.</summary>
        public string m_DefaultFontFamily = "";

        /// <summary>
        /// The installed MFMobil app: takes a command, a text and the ";"-joined documents and returns ""
        /// or an error text. Null when MFMobil is not installed.
        /// </summary>
        public static Func<string, string, string, string> m_ActionMFMobil;

        public static bool SupportOpenInExternalApp()
        {
            return false;
        }

        public static bool DoSupportActionMFMobil()
        {
            return m_ActionMFMobil != null;
        }

        public static bool DoActionMFMobil(string Befehl, string Text, string Dokumente, out string Fehler)
        {
            Fehler = (m_ActionMFMobil == null) ? "MFMobil ist auf diesem Gerät nicht installiert." : m_ActionMFMobil(Befehl, Text, Dokumente);
            return string.IsNullOrEmpty(Fehler);
        }

        public static bool HabeBatteryOptimizationInformation()
        {
            return false;
        }

        public static bool BatteryOptimizationAngeschaltet()
        {
            return false;
        }

        public static bool HabeNotificationInformation()
        {
            return true;
        }

        public static bool NotificationInformationAngeschaltet()
        {
            return true;
        }
    }
}
