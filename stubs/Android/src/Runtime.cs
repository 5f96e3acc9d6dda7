// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager and the Android.Resource class (Android's own
// resource ids). On a device UpdateIdValues renumbers the ids of the referenced libraries' Resource classes to
// the ids aapt gave the app; this build has no aapt and every Resource class keeps the ids written in it.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
            // Nothing to renumber: the ids are fixed when the Resource parts are compiled.
        }
    }
}

namespace Android
{
    public partial class Resource
    {
    }
}
