// Stand-in for Mono.Android's Android.OS.PowerManager: whether the device optimises the app's battery use (the
// "battery optimisation" setting, which may stop its background work). It is device state the host switches
// (FormsHost's "battery on|off"); off when the device starts.

namespace Android.OS
{
    public class PowerManager
    {
        internal static readonly PowerManager Instance = new PowerManager();

        PowerManager() { }

        /// <summary>The device's setting: true while it optimises the app's battery use.</summary>
        public static bool BatteryOptimization { get; set; }

        public bool IsIgnoringBatteryOptimizations(string packageName) => !BatteryOptimization;
    }
}

namespace Android.Content
{
    public partial class Context
    {
        public const string PowerService = "power";

        /// <summary>The app's package: without a manifest, the name of the assembly the context class is in.</summary>
        public string PackageName => GetType().Assembly.GetName().Name;
    }
}
