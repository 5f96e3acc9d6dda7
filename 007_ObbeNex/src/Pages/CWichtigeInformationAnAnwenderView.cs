/*
 * Builds a notice page about device settings that can hinder the app's background work: battery
 * optimisation and switched-off notifications. Each notice appears only when the opening page asks
 * for that icon and the platform can report the setting. If neither applies, one line says there
 * is nothing to report.
 */
using ObbeNex.Base;
using PlattformSpecific;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// Opened from the bell in the toolbar: lists the device settings that keep the app from
    /// working in the background as it should (battery optimisation on, notifications off).
    /// </summary>
    public class CWichtigeInformationAnAnwenderView : PageBaseWithProgress
    {
        /// <summary>
        /// The page that opened this view; its ZeigeEnergieSparenIcon and
        /// ZeigeNotificationAusgeschaltetIcon decide which notices may appear.
        /// </summary>
        PageBaseWithProgress m_Parent;

        public CWichtigeInformationAnAnwenderView(PageBaseWithProgress _Parent)
        {
            Title = "Wichtige Informationen";
            m_Parent = _Parent;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Helper = new PageWithStartButtonsStacklayoutHelper(Parent);
            // Set once any notice is added, so the fallback text appears only when none was.
            bool bHinweis = false;
            if (m_Parent.ZeigeEnergieSparenIcon() && CPlattformSpecific.HabeBatteryOptimizationInformation() && CPlattformSpecific.BatteryOptimizationAngeschaltet())
            {
                Helper.AddStartTextBold("Energiesparen ist eingeschaltet");
                Helper.AddStartTextNormal("Die Akku-Optimierung des Geräts kann die Datenaktualisierung im Hintergrund verhindern. Bitte die Akku-Optimierung für diese App in den Geräteeinstellungen ausschalten.");
                bHinweis = true;
            }
            // A non-null topic means the opening page warns about notifications; the check is
            // negated because the notice is for notifications that are switched off.
            if (m_Parent.ZeigeNotificationAusgeschaltetIcon() != null && CPlattformSpecific.HabeNotificationInformation() && !CPlattformSpecific.NotificationInformationAngeschaltet())
            {
                Helper.AddStartTextBold("Benachrichtigungen sind ausgeschaltet");
                Helper.AddStartTextNormal("Ohne Benachrichtigungen erfahren Sie nicht, wenn neue Daten eingetroffen sind. Bitte die Benachrichtigungen für diese App in den Geräteeinstellungen einschalten.");
                bHinweis = true;
            }
            if (!bHinweis)
                Helper.AddStartTextNormal("Es liegen keine wichtigen Informationen vor.");
        }
    }
}
