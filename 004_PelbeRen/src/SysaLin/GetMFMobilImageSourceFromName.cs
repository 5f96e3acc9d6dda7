/*
 * Image-source converter whose base gets the resource prefix "MFMobil.Images." and this object's
 * runtime type as its resolving type. A shared instance is kept in Current.
 */
using Xamarin.Forms;

namespace SysaLin
{
    public class GetMFMobilImageSourceFromName : ObbeNex.ValueConverter.BaseGetImageSourceFromName
    {
        public static GetMFMobilImageSourceFromName Current = new GetMFMobilImageSourceFromName();
        public GetMFMobilImageSourceFromName() : base("MFMobil.Images.")
        {
            m_ResolvingType = GetType();
        }
    }
}
