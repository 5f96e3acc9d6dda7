/*
 * Updates Android resource IDs before the nested Color class is first used.
 */
namespace ValtaLix.Droid
{
	public partial class Resource
	{
		public partial class Color
		{
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			/// <summary>
			/// Private, so Color cannot be instantiated outside itself.
			/// </summary>
			private Color()
			{
			}
		}
	}
}
