using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace ObbeNex.ValueConverter
{
    /// <summary>
    /// Image names resolved against the embedded resources of an app assembly: "name.png" is the
    /// resource m_Prefix + "name.png" in the assembly of m_ResolvingType (set by the subclass).
    /// A name without such a resource falls back to the platform's image files.
    /// </summary>
    public class BaseGetImageSourceFromName : GetImageSourceFromName
    {
        protected readonly string m_Prefix;
        protected Type m_ResolvingType;

        public BaseGetImageSourceFromName(string _Prefix)
        {
            m_Prefix = _Prefix;
            m_ResolvingType = GetType();
        }

        public override ImageSource GetImageSource(string Name)
        {
            if (string.IsNullOrEmpty(Name))
                return null;
            Assembly Asm = m_ResolvingType.GetTypeInfo().Assembly;
            string Resource = m_Prefix + Name;
            if (Asm.GetManifestResourceNames().Contains(Resource))
                return ImageSource.FromResource(Resource, Asm);
            return base.GetImageSource(Name);
        }
    }
}
