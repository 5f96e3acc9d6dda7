namespace ValtaLix.Droid
{
	/// <summary>
	/// The ids of the layout and drawable resources the code uses; the Android build would generate them
	/// from the app's resource files, which are not part of this tree, so they are fixed here (aapt's
	/// numbering: type 0x07 drawable, 0x0b layout).
	/// </summary>
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int icon_notif = 2131165184;
		}

		public partial class Layout
		{
			public const int Tabbar = 2131427328;
			public const int Toolbar = 2131427329;
		}
	}
}
