#pragma warning disable 1591

namespace ValtaLix.Droid {
	
	
	public partial class Resource {
		
		public partial class Styleable {
			
			
			private Styleable() {
			}
		}
		public partial class Xml {
			
			public const int file_paths = 2131820544;
			
			public const int image_share_filepaths = 2131820545;
			
			public const int xamarin_essentials_fileprovider_file_paths = 2131820546;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
