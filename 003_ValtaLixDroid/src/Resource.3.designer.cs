#pragma warning disable 1591

namespace ValtaLix.Droid
{
	/// <summary>
	///  Defines resources specific to the Android platform
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		public partial class Style
		{
			static Style()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {}
		}
	}
}
#pragma warning restore 1591
