using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Syncfusion.SfCalendar.XForms;

using lordanex.Models;
using lordanex.Services;
using lordanex.ViewModels;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPage : ContentPage
    {
        public ViewPage()
        {
            InitializeComponent();
            BindingContext = ViewModelLocator.ViewPageViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing BindingContext before reassigning forces every binding to re-evaluate;
            // assigning the same instance again would not raise a change, so StartTime, StopTime
            // and the lists would keep stale values.
            BindingContext = null;
            BindingContext = ViewModelLocator.ViewPageViewModel;
        }

        async void SfCalendar_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Passes the date in focus and its week to the view model.
            await ((ViewPageViewModel)BindingContext).GetWeekFromCalendar(((SfCalendar)sender).FocusedDateTime, ((SfCalendar)sender).Week);
        }

        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Both buttons share this handler; the choice rests on the localized label text, so a
            // Groups label equal to the Families one would send both buttons to GroupPage.
            if (((Button)sender).Text == Moshka.Localization.Translation.Groups)
            {
                await Shell.Current.GoToAsync("//GroupPage", true);
                return;
            }
            else
            {
                await Shell.Current.GoToAsync("//FamilyPage", true);
            }
        }

        void FavoriteListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
        }

        void NearbyFamiliesListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
        }
    }
}
