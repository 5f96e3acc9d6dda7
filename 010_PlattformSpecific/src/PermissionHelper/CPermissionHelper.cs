using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PlattformSpecific.PermissionHelper
{
    /// <summary>
    /// Asks the device for runtime permissions (through Xamarin.Essentials.Permissions).
    /// </summary>
    public static class CPermissionHelper
    {
        /// <summary>
        /// Requests every permission not yet granted. Returns "" when all are granted, else a message that
        /// names the refused ones.
        /// </summary>
        public static async Task<string> RequestPermissions(Permissions.BasePlatformPermission[] PermissionArray)
        {
            var Verweigert = new List<string>();
            foreach (var Permission in PermissionArray)
            {
                if (await Permission.CheckStatusAsync() == PermissionStatus.Granted)
                    continue;
                if (await Permission.RequestAsync() != PermissionStatus.Granted)
                    Verweigert.Add(Permission.GetType().Name);
            }
            if (Verweigert.Count == 0)
                return "";
            return "Folgende Berechtigungen wurden nicht erteilt: " + string.Join(", ", Verweigert);
        }

        /// <summary>True when every permission is granted already; asks nothing.</summary>
        public static async Task<bool> CheckStatusPermissions(Permissions.BasePlatformPermission[] PermissionArray)
        {
            foreach (var Permission in PermissionArray)
            {
                if (await Permission.CheckStatusAsync() != PermissionStatus.Granted)
                    return false;
            }
            return true;
        }
    }
}
