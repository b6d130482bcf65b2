#pragma warning disable 1591

namespace SeguroApp.Droid {
	
	
	/// <summary>Automatically generated wrapper class for retrieving Android application resources. Do not edit!</summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
