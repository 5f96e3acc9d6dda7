#pragma warning disable 1591

namespace PlattformSpecific.Android {
	
	
	/// <summary>
	///  Deckt auf Android Ressourcenwerte auf (werden bei Kompilierung der Ressource erstellt)
	/// </summary>
	public partial class Resource {
		
		public partial class Style {
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
