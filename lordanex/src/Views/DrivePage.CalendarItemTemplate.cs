/*
 * Builds the item template for a list on this page: each row shows a location glyph from the icon
 * font beside a label bound to the item's Subject. Font and style come from the page's resources
 * first, then the application's.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
	public partial class DrivePage : ContentPage
	{
		private DataTemplate CreateSubjectItemTemplate()
		{
			// The factory runs once per created row, so every row gets its own layout, icon and
			// label.
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal
				};

				var icon = new Image
				{
					HorizontalOptions = LayoutOptions.End,
					Source = new FontImageSource
					{
						FontFamily = (string)LookupResource("LordanexFont"),
						Glyph = IconFont.IconLocation,
						Size = 20
					}
				};
				layout.Children.Add(icon);

				var subject = new Label
				{
					HorizontalOptions = LayoutOptions.Start,
					Style = (Style)LookupResource("LabelMedium"),
					TextColor = Color.FromRgb(88, 103, 114),
					VerticalTextAlignment = TextAlignment.Center
				};
				subject.SetBinding(Label.TextProperty, "Subject");
				layout.Children.Add(subject);

				return layout;
			});
		}

		private object LookupResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// A missing key gives null, which the string and Style casts in the template pass
			// through without throwing.
			return null;
		}
	}
}
