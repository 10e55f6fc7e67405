/*
 * Gives the guidelines page a single back action and logs the page load when it is constructed.
 */
using lordanex.Helpers;
using lordanex.Models;
using Newtonsoft.Json.Linq;
using Polly;
using Refit;
using System;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class GuidelinesViewModel : BaseViewModel
    {

        /// <summary>
        /// Navigates on the main thread; ".." goes back one level in the Shell stack.
        /// </summary>
        public Command BackCommand => new Command(obj =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("..");
            });
        });

        public GuidelinesViewModel()
        {
            App.AddPageLoadLog("GuidelinesView Page Loaded");
        }

    }


}
