/*
 * Builds in code the item template for the activity list. Each item is a swipe view around a card
 * bound to the activity. A right swipe reveals a "more" action, and a left swipe runs a "complete"
 * action. Both actions send the activity to commands on the list's binding context. Fonts, colours
 * and styles come from a lookup that checks page resources before application resources.
 */
#pragma warning disable 1591

using Xamarin.Forms;

namespace lordanex.Views {
	
	
	public partial class ViewPage : ContentPage {
		
		private object LoadDataTemplate() {
			SwipeView svActivity = new SwipeView();
			svActivity.StyleId = "svActivity";
			svActivity.SwipeStarted += this.ActivityView_SwipeStarted;

			SwipeItem editActivity = new SwipeItem();
			editActivity.IconImageSource = new FontImageSource {
				FontFamily = (string)FindResource("LordanexFont"),
				Glyph = IconFont.IconMore,
				Color = (Color)FindResource("NuCyanBlue")
			};
			editActivity.BackgroundColor = (Color)FindResource("NuWhiteSmoke");
			// The binding uses cvActivities as its source because each item's binding context is
			// the activity, not the page's view model.
			editActivity.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.MoreCommand", source: cvActivities));
			// The "." path passes the bound activity itself as the command parameter.
			editActivity.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			SwipeItems righItems = new SwipeItems();
			righItems.Add(editActivity);
			svActivity.RightItems = righItems;

			SwipeItems leftItems = new SwipeItems();
			// Execute mode runs the complete command as soon as the swipe ends, without showing a
			// button to tap.
			leftItems.Mode = SwipeMode.Execute;
			SwipeItem completeActivity = new SwipeItem();
			completeActivity.IconImageSource = new FontImageSource {
				FontFamily = (string)FindResource("LordanexFont"),
				Glyph = IconFont.IconYesComplete,
				Color = (Color)FindResource("NuCyanBlue")
			};
			completeActivity.BackgroundColor = (Color)FindResource("NuAccentBlue");
			completeActivity.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.CompleteCommand", source: cvActivities));
			completeActivity.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			leftItems.Add(completeActivity);
			svActivity.LeftItems = leftItems;

			Grid grid = new Grid();
			grid.Style = (Style)FindResource("GridCard");
			grid.WidthRequest = 50.0;
			CardViewControl activityCard = new CardViewControl();
			activityCard.SetBinding(CardViewControl.RepObjProperty, new Binding("."));
			activityCard.WidthRequest = 50.0;
			grid.Children.Add(activityCard);
			svActivity.Content = grid;
			return svActivity;
		}

		/// <summary>
		/// Page resources win over application resources for the same key. If neither holds the
		/// key, the application dictionary's indexer throws.
		/// </summary>
		private object FindResource(string key) {
			object value;
			if (this.Resources != null && this.Resources.TryGetValue(key, out value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
