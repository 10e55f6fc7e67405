/*
 * Turns incoming push notifications into navigation, toasts or dialogs inside the app's Shell, and
 * sets up the Shell's routes. The constructor wires three sources: a wake message from
 * MessagingCenter, notification events from the platform's INotificationManager, and the Shell's
 * own PropertyChanged. A wake raises a short-lived didJustWake flag. ShowNotification reads that
 * flag to choose between opening the related page and only showing the message. InitRoutes
 * registers the routes before sending the user to home or login, so the GoToAsync targets used
 * here resolve.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using lordanex.Views;
using System.ComponentModel;
using lordanex.ViewModels;

namespace lordanex
{
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Becomes the Shell's BindingContext at the end of the constructor, so XAML bindings
        /// resolve against it from then on.
        /// </summary>
        public ShellViewModel ShellViewModel = new ShellViewModel();

        public AppShell()
        {
            InitializeComponent();

            // Each wake opens a window in which incoming notifications may navigate to their page
            // instead of only toasting.
            MessagingCenter.Subscribe<OnWakeMessage>(this, "OnWakeMessage", (message) =>
            {
                didJustWake = true;

                // Returning false makes this a one-shot timer that clears the flag five seconds
                // after each wake. A second wake inside that span does not extend the window,
                // because the first timer still fires and clears it.
                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    didJustWake = false;
                    return false;
                });
            });

            // A push the platform hands to INotificationManager.ReceiveNotification is shown here.
            DependencyService.Get<INotificationManager>().NotificationReceived += (sender, e) =>
            {
                // The event arguments are cast straight to NotificationEventArgs, so any other
                // argument type throws InvalidCastException here.
                var notification = (NotificationEventArgs)e;
                ShowNotification(notification.Title, notification.Message, notification.MsgType, notification.IsBackground);
            };

            // Routes must be registered before InitRoutes' own GoToAsync and before any
            // notification tries to navigate.
            InitRoutes();

            BindingContext = ShellViewModel;

            PropertyChanged += AppShell_PropertyChanged;            
        }

        bool didJustWake;

        void ShowNotification(string title, string message, string msgtype, bool isBackground)
        {
            // The one-second delay means the wake flag is read a second after arrival. With a wake
            // at 0 s, a notification at 3 s is handled at 4 s and counts as just woken. One at 4.5
            // s is handled at 5.5 s, after the flag cleared, and does not.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // This is the page shown in the first section of the current Shell item. Its
                // string form is compared below with view type names, so a page already on screen
                // is not opened again.
                var currentPage = ((IShellSectionController)Shell.Current.CurrentItem.Items.FirstOrDefault()).PresentedPage;

                // msgtype must be numeric text, because int.Parse throws on null or non-numeric
                // input. A number that matches no case falls through, and nothing is shown.
                switch (int.Parse(msgtype))
                {
                    case (int)AppConstants.MessageTypeNumber.Message:
                        if (currentPage.ToString() != "lordanex.Views.MessagePage")
                        {
                            Device.BeginInvokeOnMainThread(async () => {

                                if (didJustWake)
                                {
                                    // On wake, the active location picks the message view: beta
                                    // locations get messagepage and others get messagelegacypage.
                                    // A null location leaves the user where they are.
                                    var loc = App.SessionGetActiveLocation(false);
                                    if (loc != null)
                                    {
                                        if (loc.IsBetaMsgCtr)
                                        {
                                            await Shell.Current.GoToAsync("messagepage");
                                        }
                                        else
                                        {
                                            await Shell.Current.GoToAsync("messagelegacypage");
                                        }
                                    }
                                        
                                    
                                }
                                else
                                {
                                    // Without a recent wake, the message only appears as a toast.
                                    App.Toast(message, AppConstants.TypeOfToast.Info, "top", 3);    
                                }
                            });


                        }

                        break;

                    case (int)AppConstants.MessageTypeNumber.Alert:
                        if (currentPage.ToString() != "lordanex.Views.AlertPage")
                        {
                            Device.BeginInvokeOnMainThread(async () => {

                                if (didJustWake)
                                {
                                    await Shell.Current.GoToAsync("alertpage");   
                                }
                                else
                                {
                                    App.Toast(message, AppConstants.TypeOfToast.Info, "top", 3);
                                }
                            });
                        }
                        break;

                    // Adhoc and SendTest ignore both the wake flag and the current page; they
                    // always raise an alert carrying the message.
                    case (int)AppConstants.MessageTypeNumber.Adhoc:
                        Device.BeginInvokeOnMainThread(() => {
                            App.Alert(message, "Lordanex Message");
                        });
                        break;

                    case (int)AppConstants.MessageTypeNumber.SendTest:
                        Device.BeginInvokeOnMainThread(() => {
                            App.Alert(message, "Push Test");                            
                        });
                        break;

                    // Assigned and UnAssigned return to home only after a wake and only when
                    // ViewPage is not already shown; otherwise they show nothing, not even a
                    // toast. The page is captured before posting, but the flag is read when the
                    // posted action runs.
                    case (int)AppConstants.MessageTypeNumber.Assigned:

                        Device.BeginInvokeOnMainThread(async () => {                                                    

                            if (didJustWake && currentPage.ToString() != "lordanex.Views.ViewPage")
                            {
                                await Shell.Current.GoToAsync("///home");
                            }
                        });

                        break;

                    case (int)AppConstants.MessageTypeNumber.UnAssigned:

                        Device.BeginInvokeOnMainThread(async () => {
                            if (didJustWake && currentPage.ToString() != "lordanex.Views.ViewPage")
                            {
                                await Shell.Current.GoToAsync("///home");
                            }                            
                        });

                        break;

                    case (int)AppConstants.MessageTypeNumber.Completed:

                        // The flag is tested before posting and again when the posted action runs,
                        // so navigation happens only if both checks see it set.
                        if (didJustWake && currentPage.ToString() != "lordanex.Views.ViewPage")
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                if (didJustWake)
                                {
                                    await Shell.Current.GoToAsync("///home");
                                }
                            });
                        }                        

                        break;
                    case (int)AppConstants.MessageTypeNumber.Status:
                        // After a wake and away from the status page, the app navigates directly.
                        // Otherwise, including when the status page is already shown, a dialog
                        // asks before opening it.
                        if (didJustWake && currentPage.ToString() != "lordanex.Views.StatusPage")
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                await Shell.Current.GoToAsync("statuspage");
                            });

                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () => {
                                var isConfirmed = await Shell.Current.DisplayAlert("Status", message, "Open Status Page", "CANCEL");
                                if (isConfirmed)
                                {
                                    await Shell.Current.GoToAsync("statuspage");
                                }

                            });
                        }

                        break;
                }

                return false; // True = Repeat again, False = Stop the timer
            });
        }


        private void AppShell_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only opening the flyout broadcasts; closing it raises the same property change but
            // sends nothing.
            if (e.PropertyName.Equals("FlyoutIsPresented") && FlyoutIsPresented)
            {

                UserInterfaceTaskMessage uitask = new UserInterfaceTaskMessage();
                uitask.InterfaceTask = "FlyoutIsPresented";
                uitask.Message = "ResetMenu";

                // Subscribers to "UserInterfaceTaskMessage" receive the task name and the
                // ResetMenu request, letting them reset their menu state each time the flyout
                // opens.
                MessagingCenter.Send(uitask, "UserInterfaceTaskMessage");

            }
        }

        void InitRoutes()
        {
            Routing.RegisterRoute("///loading", typeof(LoadingPage));
            Routing.RegisterRoute("///home", typeof(ViewPage));
            Routing.RegisterRoute("profile", typeof(ProfilePage));    
            Routing.RegisterRoute("statuspage", typeof(StatusPage));
            Routing.RegisterRoute("websupport", typeof(SupportPage));
            Routing.RegisterRoute("stafflock", typeof(StaffLockPage));
            Routing.RegisterRoute("addrep", typeof(ViewAddPage));
            Routing.RegisterRoute("addevent", typeof(EventAddPage));
            Routing.RegisterRoute("assignrep", typeof(ViewAssignPage));
            Routing.RegisterRoute("commentrep", typeof(ViewCommentPage));
            Routing.RegisterRoute("moverep", typeof(ViewMovePage));
            Routing.RegisterRoute("intromgr", typeof(ViewMangerIntroPage));
            Routing.RegisterRoute("introrep", typeof(ViewRepIntroPage));
            Routing.RegisterRoute("opportunity", typeof(ViewOpportunityPage));
            Routing.RegisterRoute("more", typeof(ViewMorePage));
            Routing.RegisterRoute("addclient", typeof(ViewAddClientPage));
            Routing.RegisterRoute("returnopportunity", typeof(ViewReturnPage));
            Routing.RegisterRoute("guidelinespage", typeof(GuidelinesPage));
            Routing.RegisterRoute("viewopportunitylinkpage", typeof(ViewOpportunityLinkPage));
            Routing.RegisterRoute("updateapppage", typeof(UpdateAppPage));
            Routing.RegisterRoute("applelinkpage", typeof(AppleLinkPage));
            Routing.RegisterRoute("androidlinkpage", typeof(AndroidLinkPage));
            Routing.RegisterRoute("welcomepage", typeof(WelcomePage));
            Routing.RegisterRoute("drivecomplete", typeof(DriveCompletePage));
            Routing.RegisterRoute("driveviewpage", typeof(DriveViewPage));            
            Routing.RegisterRoute("drivepage", typeof(DrivePage));
            Routing.RegisterRoute("messagesend", typeof(MessageSendPage));
            Routing.RegisterRoute("maproutepage ", typeof(MapRoutePage));            
            Routing.RegisterRoute("alertpage", typeof(AlertPage));
            Routing.RegisterRoute("messagepage", typeof(MessagePage));
            Routing.RegisterRoute("messagelegacypage", typeof(MessageLegacyPage));
            Routing.RegisterRoute("///login", typeof(LoginPage));
            Routing.RegisterRoute("diagnosepage", typeof(DiagnosePage));
            Routing.RegisterRoute("refreshloginpage", typeof(RefreshLoginPage));
            Routing.RegisterRoute("checkinternetpage", typeof(CheckInternetPage));




            // The start page depends on the session: an authenticated session goes home, while a
            // missing or unauthenticated one goes to login.
            if (App.Session != null)
            {
                if (App.Session.IsAuthenticated)
                {

                    // Navigation is posted to the main thread rather than awaited, since a
                    // constructor cannot await; it runs once the queued action executes.
                    Device.BeginInvokeOnMainThread(async () => {

                        // The "///" prefix makes this an absolute route, so home replaces the
                        // current navigation stack instead of being pushed onto it.
                        await Shell.Current.GoToAsync("///home");

                    });

                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () => {
                        await Shell.Current.GoToAsync("///login");

                    });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Shell.Current.GoToAsync("///login");

                });

            }
        }

        private void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {


        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {


        }
    }
}
