// Stand-in for Xamarin.Essentials Permissions: on this machine every permission is granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Always Granted in this stub, unlike Xamarin.Essentials, where the platform can
            /// answer Denied.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class BasePlatformPermission : BasePermission { }
        public class LocationWhenInUse : BasePlatformPermission { }
        public class Camera : BasePlatformPermission { }
        public class StorageWrite : BasePlatformPermission { }
    }
}
