#pragma warning disable 1591

namespace Calnetro.Droid {
	
	
	/// <summary>
	///  Fallback class, in case the Resource.Designer.cs file is not generated
	///  Normally, Visual Studio will generate the R.cs class from this file 
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Attribute {
			public static int ahBarColor = 2130771975;
			public static int ahBarLength = 2130771976;
			public static int ahBarWidth = 2130771977;
			public static int ahCircleColor = 2130771978;
			public static int ahDelayMillis = 2130771979;
			public static int ahRadius = 2130771980;
			public static int ahRimColor = 2130771981;
			public static int ahRimWidth = 2130771982;
			public static int ahSpinSpeed = 2130771983;
			public static int ahText = 2130771984;
			public static int ahTextColor = 2130771985;
			public static int ahTextSize = 2130771986;
			public static int MvxBind = 2130771968;
			public static int MvxDropDownItemTemplate = 2130771969;
			public static int MvxGroupItemTemplate = 2130771970;
			public static int MvxItemTemplate = 2130771971;
			public static int MvxLang = 2130771972;
			public static int MvxSource = 2130771973;
			public static int MvxTemplate = 2130771974;
			static Attribute() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			public static int ic_errorstatus = 2130837504;
			public static int ic_successstatus = 2130837505;
			public static int rb_deselected_icon = 2130837506;
			public static int rb_deselected_icon_light = 2130837507;
			public static int rb_selected_icon = 2130837508;
			public static int rb_selected_icon_light = 2130837509;
			public static int roundedbg = 2130837510;
			public static int roundedbgdark = 2130837511;
			static Drawable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			public static int loadingImage = 2130903042;
			public static int loadingProgressBar = 2130903043;
			public static int loadingProgressWheel = 2130903044;
			public static int MvvmCrossTagId = 2130903040;
			public static int MvxBindingTagUnique = 2130903041;
			public static int textViewStatus = 2130903045;
			static Id() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			public static int loading = 2130968576;
			public static int loadingimage = 2130968577;
			public static int loadingprogress = 2130968578;
			static Layout() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			public static int library_name = 2131034112;
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Styleable {
			public static int[] MvxBinding = new int[] {
				2130771968,
				2130771972};
			public static int MvxBinding_MvxBind = 0;
			public static int MvxBinding_MvxLang = 1;
			public static int[] MvxControl = new int[] {
				2130771974};
			public static int MvxControl_MvxTemplate = 0;
			public static int[] MvxExpandableListView = new int[] {
				2130771970};
			public static int MvxExpandableListView_MvxGroupItemTemplate = 0;
			public static int[] MvxImageView = new int[] {
				2130771973};
			public static int MvxImageView_MvxSource = 0;
			public static int[] MvxListView = new int[] {
				2130771969,
				2130771971};
			public static int MvxListView_MvxDropDownItemTemplate = 0;
			public static int MvxListView_MvxItemTemplate = 1;
			public static int[] ProgressWheel = new int[] {
				2130771975,
				2130771976,
				2130771977,
				2130771978,
				2130771979,
				2130771980,
				2130771981,
				2130771982,
				2130771983,
				2130771984,
				2130771985,
				2130771986};
			public static int ProgressWheel_ahBarColor = 0;
			public static int ProgressWheel_ahBarLength = 1;
			public static int ProgressWheel_ahBarWidth = 2;
			public static int ProgressWheel_ahCircleColor = 3;
			public static int ProgressWheel_ahDelayMillis = 4;
			public static int ProgressWheel_ahRadius = 5;
			public static int ProgressWheel_ahRimColor = 6;
			public static int ProgressWheel_ahRimWidth = 7;
			public static int ProgressWheel_ahSpinSpeed = 8;
			public static int ProgressWheel_ahText = 9;
			public static int ProgressWheel_ahTextColor = 10;
			public static int ProgressWheel_ahTextSize = 11;
			static Styleable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
