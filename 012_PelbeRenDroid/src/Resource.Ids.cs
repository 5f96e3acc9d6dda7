namespace PelbeRen.Droid
{
	/// <summary>
	/// The ids of the drawable resources the code uses; the Android build would generate them from the app's
	/// resource files, which are not part of this tree, so they are fixed here (aapt's numbering: type 0x07 drawable).
	/// </summary>
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int icon_notif = 2131165184;
		}
	}
}
