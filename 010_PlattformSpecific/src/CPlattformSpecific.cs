using System;
using PlattformSpecific.PDF;

namespace PlattformSpecific
{
    /// <summary>
    /// What the device the app runs on offers: PDF pages rendered as images but no PDF view; handing files to
    /// other apps, the battery-optimisation and notification state and the MFMobil app only as far as the
    /// platform (008 on Android) registers them in the m_Action/m_Fct fields below.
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

        /// <summary>
        /// Hands a file to another app (T_DateiUebergabe) and returns "" or an error text. Null when the
        /// device has no other apps.
        /// </summary>
        public static Func<T_DateiUebergabe, string, string> m_ActionDateiUebergabe;

        /// <summary>The device's battery optimisation and notification switches; null when the device does not tell.</summary>
        public static Func<bool> m_FctBatteryOptimizationAngeschaltet;
        public static Func<bool> m_FctNotificationAngeschaltet;

        public static bool SupportOpenInExternalApp()
        {
            return m_ActionDateiUebergabe != null;
        }

        public static bool DateiUebergeben(T_DateiUebergabe Art, string FullFilename, out string Fehler)
        {
            Fehler = (m_ActionDateiUebergabe == null) ? "Dieses Gerät kann keine Dateien an andere Apps übergeben." : m_ActionDateiUebergabe(Art, FullFilename);
            return string.IsNullOrEmpty(Fehler);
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
            return m_FctBatteryOptimizationAngeschaltet != null;
        }

        public static bool BatteryOptimizationAngeschaltet()
        {
            return m_FctBatteryOptimizationAngeschaltet != null && m_FctBatteryOptimizationAngeschaltet();
        }

        public static bool HabeNotificationInformation()
        {
            return m_FctNotificationAngeschaltet != null;
        }

        public static bool NotificationInformationAngeschaltet()
        {
            return m_FctNotificationAngeschaltet == null || m_FctNotificationAngeschaltet();
        }
    }
}
