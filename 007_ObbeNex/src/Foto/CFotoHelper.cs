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
            /// <summary>Whether the device has a camera that can take photos.</summary>
        public static async Task<bool> IsCameraAvailable()
        {
            await CrossMedia.Current.Initialize();
            return CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported;
        }

        /// <summary>
        /// Copies a photo the camera or gallery delivered into AppData/SubDir under a new name; null
        /// when there is no photo.
        /// </summary>
        static ObbeNex.Base.CRelPath UebernehmeFoto(Plugin.Media.Abstractions.MediaFile Foto, string SubDir)
        {
            if (Foto == null)
                return null;
            string Ext = System.IO.Path.GetExtension(Foto.Path);
            string Name = "IMG_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + System.Guid.NewGuid().ToString("N").Substring(0, 6) + (string.IsNullOrEmpty(Ext) ? ".jpg" : Ext);
            var Ziel = ObbeNex.AcrIOReplacement.MFFSFileSystem.Current.AppData.CreateSubdirectory(SubDir).CreateFile(Name);
            using (var Quelle = Foto.GetStream())
            using (var Stream = Ziel.OpenWrite())
                Quelle.CopyTo(Stream);
            var RelPath = new ObbeNex.Base.CRelPath("P", "PT");
            RelPath.InitRelPath_AppData(SubDir, Name);
            return RelPath;
        }

        /// <summary>Takes one photo into AppData/SubDir; null when cancelled or without camera.</summary>
        public static async Task<ObbeNex.Base.CRelPath> OnTakeFoto(string SubDir)
        {
            if (!await IsCameraAvailableAndHavePermissionMitNotification())
                return null;
            var Foto = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions { Directory = SubDir });
            return UebernehmeFoto(Foto, SubDir);
        }

        /// <summary>
        /// Takes photos one after the other until the camera is cancelled or the user is done, then
        /// hands all of them to the target at once.
        /// </summary>
        public static async Task OnSerienaufnahme(ISerienaufnahme Target)
        {
            var Fotos = new System.Collections.Generic.List<ObbeNex.Base.CRelPath>();
            ObbeNex.Base.CRelPath Foto;
            while ((Foto = await OnTakeFoto(SerienaufnahmeSubDir)) != null)
            {
                Fotos.Add(Foto);
                if (!await Target.GetMainParent().DisplayAlert("Serienaufnahme", Fotos.Count + " Foto(s) aufgenommen.", "Weiteres Foto", "Fertig"))
                    break;
            }
            if (Fotos.Count > 0)
                await Target.AddImagesFromFiles(Fotos);
        }

        public const string SerienaufnahmeSubDir = "Fotos";

        /// <summary>
        /// Lets the user choose photos from the gallery; each is copied into the app's photo folder
        /// and handed to the target. With bMehrfach the gallery opens again until nothing is chosen.
        /// </summary>
        public static async void OnSelectFromMFFotoGallery(ObbeNex.Pages.PageBaseWithProgress Parent, ISelectFromFotoGallery Target, bool bMehrfach)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await Parent.DisplayAlert("Information", "Keine Galerie verfügbar.", "OK");
                return;
            }
            ObbeNex.Base.CRelPath Foto;
            do
            {
                Foto = UebernehmeFoto(await CrossMedia.Current.PickPhotoAsync(), SerienaufnahmeSubDir);
                if (Foto != null)
                    Target.AddFromFotoGallery(Foto);
            } while (bMehrfach && Foto != null);
        }

        /// <summary>The photo entries of a page's menu: a photo series and one photo from the gallery.</summary>
        public static void AddMenueEintraege(ObbeNex.Pages.PageBaseWithProgress Page, ISerienaufnahme Target)
        {
            Page.AddMenuButton("Serienaufnahme", async () => await OnSerienaufnahme(Target));
            Page.AddMenuButton("Foto aus Galerie", async () =>
            {
                var Foto = UebernehmeFoto(await CrossMedia.Current.PickPhotoAsync(), SerienaufnahmeSubDir);
                if (Foto != null)
                    await Target.AddImagesFromFiles(new System.Collections.Generic.List<ObbeNex.Base.CRelPath> { Foto });
            });
        }
    }
}
