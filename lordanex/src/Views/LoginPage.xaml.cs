/*
 * Code-behind for a sign-in page that lets the user pick a country, which sets the server base
 * address stored in App.ApiPath. It also offers a support menu for calling, sending logs, testing
 * connectivity and clearing preferences. The constructor builds a LoginViewModel bound to the page
 * and calls InitPage, and OnAppearing calls InitPage again each time the page shows. Focus
 * requests reach the page through MessagingCenter messages named "UserInterfaceTaskMessage",
 * subscribed in InitPage and unsubscribed in OnDisappearing. A country choice goes from the picker
 * through SetApiPath, which writes App.ApiPath, clears App.HttpClient and toggles the view model's
 * warning flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using lordanex.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private LoginViewModel loginViewModel;

        /// <summary>
        /// Maps each picker entry to its flag image file. These keys, in this order, are the only
        /// items InitCountrySelector adds to the picker, and the same strings must match the cases
        /// in SetApiPath.
        /// </summary>
        private readonly Dictionary<string, string> Countries = new Dictionary<string, string> {
                { "USA", "UnitedStates.png" },
                { "Canada", "Canada.png" },
                { "Australia", "Australia.png" },
                { "Italy","Italy.png"},
                { "Germany","Germany.png"},
                { "United Kingdom","UnitedKingdom.png"},
                { "Brazil","Brazil.png"},
            };
       
        public LoginPage()
        {
            InitializeComponent();
            // The view model receives the page itself. It must exist before InitPage runs, because
            // InitPage writes its send-code fields and SetApiPath sets its warning flags.
            loginViewModel = new LoginViewModel(this);
            BindingContext = loginViewModel;

            InitPage();
        }

        /// <summary>
        /// Runs from both the constructor and OnAppearing, so each step must tolerate repeats. The
        /// picker is filled only when it is empty, and the send-code state is reset to a countdown
        /// of 10 with the timer stopped and the send-again link hidden.
        /// </summary>
        private void InitPage()
        {
            InitCountrySelector();
            // OnDisappearing removes this subscription, so subscribing again each time the page
            // appears restores the handler.
            HookupMessageHandlers();
                      
            loginViewModel.SendCodeAgainTime = 10;
            loginViewModel.IsSendCodeTimerRunning = false;
            loginViewModel.IsSendCodeAgainVisible = false;
        }
       

        protected override void OnAppearing()
        {
            InitPage();

            // Shell.Current is null when the page is not hosted in a Shell, and the flyout
            // settings are then skipped.
            if (Shell.Current != null)
            {
                Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
                Shell.Current.FlyoutIsPresented = false;
            }
                      
            txbMobileNumber.Focus();

            // With an existing App.Session the login panel fades in over 20000 ms instead of 500
            // ms. Wait only blocks until the work is posted to the main thread; the fade runs
            // afterwards, so OnAppearing does not wait for it to finish.
            if (App.Session != null)
            {
                Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await spLogin.FadeTo(1, 20000);
                    });
                }).Wait();
            }
            else
            {
                Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await spLogin.FadeTo(1, 500);
                    });
                }).Wait();
            }

            base.OnAppearing();
        }

        private async Task SupportMenuAsync()
        {
            // DisplayActionSheet returns the caption of the chosen button. Cancelling yields the
            // cancel caption or null, which matches no branch below, so nothing happens.
            string action = await DisplayActionSheet("SUPPORT", "CANCEL", null, "CALL SUPPORT", "SEND LOG TO LORDANEX", "CHECK CONNECTION", "PING LORDANEX", "CLEAR LOCAL DATA");

            if (action == "SEND LOG TO LORDANEX")
            {
               loginViewModel.SupportLogCommand.Execute(null);
            }

            if (action == "CALL SUPPORT")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Launcher.OpenAsync(new Uri("tel:15555550100"));
                });
                
            }

            if (action == "CHECK CONNECTION")
            {
                // The connection profiles are joined into one string, each preceded by a space,
                // for the alert text. Without internet access only that list is reported.
                var access = Connectivity.NetworkAccess;

                var profiles = Connectivity.ConnectionProfiles;
                var profilesString = string.Empty;
                foreach (var profile in profiles)
                {
                    profilesString += " " + profile.ToString();
                }

                if (access != NetworkAccess.Internet)
                {
                    App.Alert("No internet connection detected" + profilesString, "CHECK CONNECTION", "CLOSE");
                }
                else
                {
                    var message = string.Empty;
                    try
                    {
                        // Connectivity is judged by timing a LocationHours(1) call. The message is
                        // set only if the call returns exactly 7 entries, so a null or differently
                        // sized result leaves the message empty while the alert still reads
                        // "CONNECTION FOUND". The elapsed time is measured with DateTime.Now and
                        // shown in milliseconds.
                        var startTime = DateTime.Now;
                        DataRepository dataRepository = new DataRepository();
                        var hourses = await dataRepository.LocationHours(1);
                        var end = (DateTime.Now - startTime).TotalMilliseconds;
                        if (hourses != null && hourses.Count == 7)
                        {
                            message = $"Connected to Lordanex - Speed: {end}ms";
                        }
                    }
                    catch (Exception ex)
                    {
                        message = "Exception connecting to Lordanex:" + ex.Message;
                    }

                    App.Alert($"CONNECTION FOUND:{profilesString} {message}", "CHECK CONNECTION", "CLOSE");
                }

            }

            if (action == "PING LORDANEX")
            {
                // This is the same timed request as the connection check, but it runs without
                // testing NetworkAccess first. A request that throws is reported through the
                // exception text in the alert.
                var access = Connectivity.NetworkAccess;
                var profiles = Connectivity.ConnectionProfiles;
                var profilesString = string.Empty;
                foreach (var profile in profiles)
                {
                    profilesString += " " + profile.ToString();
                }

                var message = string.Empty;
                try
                {
                    var startTime = DateTime.Now;
                    DataRepository dataRepository = new DataRepository();
                    var hourses = await dataRepository.LocationHours(1);
                    var end = (DateTime.Now - startTime).TotalMilliseconds;
                    if (hourses != null && hourses.Count == 7)
                    {
                        message = $"Connected to Lordanex - Speed: {end}ms";
                    }
                }
                catch (Exception ex)
                {
                    message = "Exception connecting to Lordanex:" + ex.Message;
                }

                App.Alert($"CONNECTION FOUND:{profilesString} {message}", "PING LORDANEX", "CLOSE");
            }

            if (action == "CLEAR LOCAL DATA")
            {
                // Both branches clear all preferences. The bool stored under SessionKey, which
                // defaults to false, only decides which confirmation text is shown.
                if (Preferences.Get("SessionKey", false))
                {
                    Preferences.Clear();
                    App.Alert("DATA FOUND AND CLEARED", "CLEAR LOCAL DATA", "CLOSE");
                }
                else
                {
                    Preferences.Clear();
                    App.Alert("DATA CLEARED", "CLEAR LOCAL DATA", "CLOSE");
                }
            }
        }
               
        protected override void OnDisappearing()
        {
            // Removes the subscription made in HookupMessageHandlers, so the handler no longer
            // focuses controls on a page that is not visible.
            MessagingCenter.Unsubscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage");
            base.OnDisappearing();
        }

        private void SupportMenu_Tapped(object sender, EventArgs e)
        {
            // An event handler cannot await, so the menu runs as an async lambda on the main
            // thread, where the dialogs are shown.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await SupportMenuAsync();
            });
        }

        private void SendCodeAgain_Tapped(object sender, EventArgs e)
        {
            loginViewModel.SendCodeCommand.Execute(null);
            // Hides the link right after a new code is requested.
            loginViewModel.IsSendCodeAgainVisible = false;
        }


        private void HookupMessageHandlers()
        {
            // Other code asks this page to move focus by sending a UserInterfaceTaskMessage. Only
            // the two focus tasks are acted on, and any other InterfaceTask value is ignored.
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", (message) =>
            {
                if (message.InterfaceTask == "FocusPasswordToken")
                {
                    txbPasswordToken.Focus();
                }

                if (message.InterfaceTask == "FocusMobileNumber")
                {
                    txbMobileNumber.Focus();
                }
               
            });
        }

        private void PickCountry_Unfocused(object sender, FocusEventArgs e)
        {
            // Broadcasts a ShowCell task when the country picker loses focus. This page's own
            // handler ignores that task, so it is meant for other subscribers.
            MessagingCenter.Send(new UserInterfaceTaskMessage
            {
                InterfaceTask = "ShowCell",
                Message = "ShowCell"
            }, "UserInterfaceTaskMessage");
        }
        private void imgCountry_Clicked(object sender, EventArgs e)
        {
            // Tapping the flag focuses the picker, which opens its list.
            cboCountry.Focus();
        }

    
        private void cboCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            string coutryName = cboCountry.SelectedItem.ToString();

            // Every picker item comes from the Countries keys, so the lookup finds the matching
            // flag file. For example, selecting Brazil loads Brazil.png and then sets the endpoint
            // that Brazil shares with Italy, Germany and United Kingdom.
            var coutry = Countries.Where(x => x.Key == coutryName).FirstOrDefault();
            imgCountry.Source = ImageSource.FromFile(coutry.Value);

            SetApiPath(coutryName);
        }

        private void InitCountrySelector()
        {
            if (cboCountry.Items.Count == 0)
            {
                
                foreach (var coutry in Countries.Keys)
                {
                    cboCountry.Items.Add(coutry);
                }
            }

            // With no stored path the page defaults to USA. Otherwise the stored path is mapped
            // back to a country so that the flag matches it.
            if (App.ApiPath == null)
            {
                SetApiPath("USA");
                imgCountry.Source = ImageSource.FromFile("UnitedStates.png");
                return;
            }

            SetApiPathByApiPath(App.ApiPath);
        }

        private void SetApiPathByApiPath(string apiPath)
        {
            // Several countries share an endpoint, so this reverse mapping picks one country per
            // path. A path saved after choosing Canada shows as USA, and one saved after Italy,
            // Germany or Brazil shows as United Kingdom. Only the flag image is set here; the
            // picker's selected item is left unchanged, and unknown paths fall back to USA.
            switch (apiPath)
            { 
                case "https://m2.service.example/api/v1/":
                    SetApiPath("USA");
                    imgCountry.Source = ImageSource.FromFile("UnitedStates.png");
                    break;

                case "https://au-m2.service.example/api/v1/":
                    SetApiPath("Australia");
                    imgCountry.Source = ImageSource.FromFile("Australia.png");
                    break;
                case "https://qa-m2.service.example/api/v1/":
                    SetApiPath("United Kingdom");
                    imgCountry.Source = ImageSource.FromFile("UnitedKingdom.png");
                    break;
                default:
                    SetApiPath("USA");
                    imgCountry.Source = ImageSource.FromFile("UnitedStates.png");
                    break;
            }
        }

        private void SetApiPath(string coutryName)
        {
            // App.HttpClient is set to null on every call, before the new path is written, so no
            // client from the earlier path stays stored there.
            App.HttpClient = null;
           
            switch (coutryName)
            {
                case "USA":
                    App.ApiPath = "https://m2.service.example/api/v1/";
                    break;
                case "Canada":
                    App.ApiPath = "https://m2.service.example/api/v1/";
                    break;
                case "Australia":
                    App.ApiPath = "https://au-m2.service.example/api/v1/";
                    break;
                case "Italy":
                    App.ApiPath = "https://qa-m2.service.example/api/v1/";
                    break;
                case "Germany":
                    App.ApiPath = "https://qa-m2.service.example/api/v1/";
                    break;
                case "United Kingdom":
                    App.ApiPath = "https://qa-m2.service.example/api/v1/";
                    break;
                case "Brazil": 
                    App.ApiPath = "https://qa-m2.service.example/api/v1/";
                    break;        
                default:
                    App.ApiPath = "https://m2.service.example/api/v1/";
                    break;            
            }

            // The warning flags change for only two of the three endpoints. The shared endpoint
            // shows the warning with empty text, the USA endpoint hides it, and the Australia
            // endpoint leaves the earlier state in place; for example, switching from Italy to
            // Australia keeps the warning visible.
            if (App.ApiPath == "https://qa-m2.service.example/api/v1/")
            {
                this.loginViewModel.IsWarningTextCodeVisible = true;
                this.loginViewModel.WarningTextCode = string.Empty;
            }
            else
            {
                if (App.ApiPath == "https://m2.service.example/api/v1/")
                {
                    this.loginViewModel.IsWarningTextCodeVisible = false;
                    this.loginViewModel.WarningTextCode = string.Empty;
                }
            }
        }
    }
}
