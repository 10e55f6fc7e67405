#pragma warning disable 1591

#region Designer generated code

using Android.Runtime;

namespace lordanex.Droid
{
	/// <summary>
	/// Auto-generated class with references to resouce files.
	/// Resources may be accessed statically from code, or via Xamarin designer.
	/// </summary>
	public partial class Resource
	{
		/// <summary>
		/// Resource building class with references to Android Styleable elements.
		/// Styleable elements are indexes to arrays of resources.
		/// Use TypedArray.GetXXX(Styleable.ElementName(n)) to get the resource
		/// from the array at element index 'n'.
		/// </summary>
		public partial class Styleable
		{
			private Styleable()
			{
			}
		}
		
		/// <summary>
		/// (file path =&gt; res/xml/image_share_filepaths.xml) (ANDROIDX) 
		/// </summary>
		public partial class Xml
		{

			// aapt resource value: 0x7f130000
			public const int image_share_filepaths = 2131820544;

			// aapt resource value: 0x7f130001
			public const int standalone_badge = 2131820545;

			// aapt resource value: 0x7f130002
			public const int standalone_badge_gravity_bottom_end = 2131820546;

			// aapt resource value: 0x7f130003
			public const int standalone_badge_gravity_bottom_start = 2131820547;

			// aapt resource value: 0x7f130004
			public const int standalone_badge_gravity_top_start = 2131820548;

			// aapt resource value: 0x7f130005
			public const int standalone_badge_offset = 2131820549;

			// aapt resource value: 0x7f130006
			public const int xamarin_essentials_fileprovider_file_paths = 2131820550;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
}

#endregion

#pragma warning restore 1591
