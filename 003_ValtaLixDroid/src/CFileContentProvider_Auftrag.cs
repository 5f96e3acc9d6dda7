/*
 * Registers an exported Android content provider, so other apps can reach it through its
 * authority. The file-serving logic is in the base class, and this subclass only fixes the
 * authority.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;


using XF = Xamarin.Forms;

using ObbeNex;
using PlattformSpecific.Android;

using Java.IO;

namespace ValtaLix.Droid
{
    [ContentProvider(new string[] { AUTHORITY }, Exported = true)]
    public class CFileContentProvider_Auftrag : CFileContentProviderBase
    {
        // Used by both the attribute and GetAuthority, so the two stay equal.
        public const string AUTHORITY = "de.belnera.valtalix";

        public override string GetAuthority()
        {
            return AUTHORITY;
        }
    }
}
