#pragma warning disable 1591

namespace ValtaRa.Droid {

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {

		public partial class Drawable {
			
			// aapt resource value: { 0x7F020000 }
			public const int ic_marker_save = 2130837504;
			
			// aapt resource value: { 0x7F020001 }
			public const int shape = 2130837505;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: { 0x7F030000 }
			public const int sliding_tabs = 2130903040;
			
			// aapt resource value: { 0x7F030001 }
			public const int toolbar = 2130903041;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: { 0x7F040000 }
			public const int Tabbar = 2130968576;
			
			// aapt resource value: { 0x7F040001 }
			public const int Toolbar = 2130968577;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: { 0x7F050000 }
			public const int icon = 2131034112;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Mipmap() {
			}
		}
		
		public partial class Style {

			// aapt resource value: { 0x7F060000 }
			public const int MainTheme = 2131099648;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: { 0x7F070000 }
			public const int file_paths = 2131230720;
			
			// aapt resource value: { 0x7F070001 }
			public const int network_security_config = 2131230721;
			
			// aapt resource value: { 0x7F070002 }
			public const int xamarin_essentials_fileprovider_file_paths = 2131230722;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
