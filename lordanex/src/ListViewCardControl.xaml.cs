/*
 * A Frame-based card control that exposes a bindable UserDetail value, so bindings in XAML can
 * supply the detail object the card's markup displays.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using lordanex.Models;
using lordanex.Views;

namespace lordanex
{
	public partial class ListViewCardControl : Frame
	{
		/// <summary>
		/// Defaults to null, and OneWay means changes flow only from the binding source into the
		/// card.
		/// </summary>
		public static readonly BindableProperty UserDetailsProperty =
			 BindableProperty.Create("UserDetails",
			    typeof(UserDetail),
				typeof(ListViewCardControl),
				null,
				BindingMode.OneWay);
		public UserDetail UserDetails
		{
			get{
				return (UserDetail)GetValue(UserDetailsProperty);
			}
			set
			{
				SetValue(UserDetailsProperty, value);
			}
		}
		public ListViewCardControl()
		{
			// Loads the paired XAML markup; it must run before any named child elements are used.
			InitializeComponent();
		}
	}
}
