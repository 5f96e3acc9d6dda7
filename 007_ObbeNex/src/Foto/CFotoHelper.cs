using System.Threading.Tasks;
using Plugin.Media;
using PlattformSpecific.NotificationImpl;
using PlattformSpecific.PermissionHelper;
using Xamarin.Essentials;

namespace ObbeNex.Foto
{
    /// <summary>
    /// Camera access for taking photos and scanning: the permissions needed and the check that a
    /// camera can be used.
    /// </summary>
    public static class CFotoHelper
    {
        public static Permissions.BasePlatformPermission[] GetFotoPermissions()
        {
            return new Permissions.BasePlatformPermission[] { new Permissions.Camera(), new Permissions.StorageWrite() };
        }

        /// <summary>
        /// Asks for the photo permissions if needed and checks for a camera; when either fails the
        /// user is told why by a toast and false is returned.
        /// </summary>
        public static async Task<bool> IsCameraAvailableAndHavePermissionMitNotification()
        {
            string Meldung = await CPermissionHelper.RequestPermissions(GetFotoPermissions());
            if (!string.IsNullOrEmpty(Meldung))
            {
                CNotificator.DoShowToast(Meldung, ToastNotificatorDuration.Long);
                return false;
            }
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                CNotificator.DoShowToast("Keine Kamera verfügbar.", ToastNotificatorDuration.Long);
                return false;
            }
            return true;
        }
    }
}
