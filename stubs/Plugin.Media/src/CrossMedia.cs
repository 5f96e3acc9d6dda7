// Stand-in for Xam.Plugin.Media (CrossMedia, Plugin.Media.Abstractions). There is no camera or gallery:
// the "photo" is the image file the user names, set by the host in CrossMedia.NextImageFile or in the
// environment variable MEDIA_IMAGE_FILE. Taking or picking a photo copies that file (into the requested
// Directory/Name when given) and consumes it; with no file named the user "cancelled" (null).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, MaxWidthHeight, Custom }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public string AlbumPath => Path;
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        public const string EnvVariable = "MEDIA_IMAGE_FILE";

        /// <summary>Host hook: the image file the next photo (camera or gallery) is taken from.</summary>
        public static string NextImageFile { get; set; }

        public static IMedia Current { get; } = new MediaImplementation();

        class MediaImplementation : IMedia
        {
            public Task<bool> Initialize() => Task.FromResult(true);
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;
            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Take(options?.Directory, options?.Name));
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Take(null, null));

            static MediaFile Take(string directory, string name)
            {
                string source = NextImageFile ?? Environment.GetEnvironmentVariable(EnvVariable);
                NextImageFile = null;
                if (string.IsNullOrEmpty(source) || !File.Exists(source))
                    return null;
                string dir = Path.Combine(Path.GetTempPath(), "CrossMedia", directory ?? "");
                Directory.CreateDirectory(dir);
                string target = Path.Combine(dir, name ?? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + Path.GetExtension(source));
                File.Copy(source, target, true);
                return new MediaFile(target);
            }
        }
    }
}
