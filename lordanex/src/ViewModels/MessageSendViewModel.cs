/*
 * Composes and sends a text message to the rep picked on the message list page. The constructor
 * takes that rep from App.TempData. When the active location's reps include that rep, it shows
 * their card with a Representative subtitle. SendMessageCommand posts MsgBox through the data
 * service, from the session's person to the rep, and pops the page on success. ClearMessageCommand
 * empties the box, and CancelButton pops back one level.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;

using lordanex.Services;
using lordanex.Models;

namespace lordanex.ViewModels
{
    public class MessageSendViewModel : BaseViewModel
    {
        #region private variables
        IDataService _dataService;
        #endregion

        #region  Properties
        private UserDetail _currentUser;
        public UserDetail CurrentUser { get => _currentUser; set { SetProperty(ref _currentUser, value); } }

        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set { SetProperty(ref _pageHeightRequest, value); }
        }

        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set { SetProperty(ref _pageWidthRequest, value); }
        }

        private double _pageHalfWidth;
        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set { SetProperty(ref _pageHalfWidth, value); }
        }

        private RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get => _selectedRep;
            set { SetProperty(ref _selectedRep, value); }
        }

        private string _msgBox;
        public string MsgBox
        {
            get => _msgBox;
            set { SetProperty(ref _msgBox, value); }
        }
        #endregion

        public ICommand CancelButton { get; }

        #region Command Methods

        public Command InitDataCommand
        {
            get
            {
                return new Command
                (
                    execute: () =>
                    {
                        var session = App.Session;
                    }
                );
            }
        }

        public ICommand SendMessageCommand
        {
            get
            {
                return new Command(SendMessage);
            }
        }

        public Command ClearMessageCommand
        {
            get
            {
                return new Command(ClearMessage);
            }
        }

        public Command BackCommand
        {
            get
            {
                return new Command<object>
                (
                    execute: (obj) =>
                    {
                        App.NavigateHomeTwoStep();
                    }
                );
            }
        }

        private async void CancelButtonClicked()
        {
            await Shell.Current.GoToAsync("..");
        }

        void ClearMessage() { MsgBox = string.Empty; }

        #endregion

        public MessageSendViewModel()
        {
            App.AddPageLoadLog("MessageSendView Page Loaded");

            App.ShowHideBusy(true, "Loading...");
            _dataService = new DataRepository();
            IsBusy = false;
            // CurrentUser starts as an empty UserDetail, so the page has an object to bind even
            // when UpdateCurrentUserDetails finds no card and returns early.
            CurrentUser = new UserDetail();
            SelectedRep = new RepListView();
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            PageHalfWidth = ScreenWidth / 2;
            CancelButton = new Command(CancelButtonClicked);
            
            // App.TempData must hold a RepListView, as MessageLegacyViewModel.MessageSend stores
            // it; any other type makes this cast throw InvalidCastException.
            SelectedRep = (RepListView)App.TempData;
            UpdateCurrentUserDetails();

            App.ShowHideBusy(false, "Loading...");
        }

        private void UpdateCurrentUserDetails()
        {
            // The active location must be in the session; a rep missing from that location's reps
            // has no card to show.
            UserDetail currentRepUserDetail = App.Session.Locations.Where(i => i.LocationId == App.SessionGetActiveLocation(false).LocationId).Select(i => i.Reps).FirstOrDefault().Where(i => i.PersonId == this.SelectedRep.Id).FirstOrDefault()?.UserCard;
            if (currentRepUserDetail == null) return;
            // The card's LocationName is reused as its subtitle, here a fixed role label, as
            // MapRouteViewModel does with drive times.
            currentRepUserDetail.LocationName = "Representative";
            this.CurrentUser = currentRepUserDetail;
        }

        #region Async Methods

        async void SendMessage()
        {
            // A null or empty message never reaches the service; only a warning toast is shown.
            if (!string.IsNullOrEmpty(MsgBox))
            {
                IsBusy = true;
                BusyMessage = "Loading...";
                // The arguments are an empty first value, a fixed string, the message body, the
                // recipient rep's Id and the sender's session PersonId; the call yields a bool
                // success flag.
                var result = await _dataService.MobileMailSend(string.Empty, "Lordanex-message", MsgBox, this.SelectedRep.Id, App.Session.PersonId);
                
                // On success the page pops back; on failure it stays open with MsgBox unchanged,
                // so the same text can be sent again.
                if (result)
                {
                    App.Toast("Message sent", AppConstants.TypeOfToast.Info, "top", 3);
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    App.Toast("Message sending failed", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
                BusyMessage = string.Empty;
                IsBusy = false;
            }
            else
            {
                App.Toast("Please enter a message", AppConstants.TypeOfToast.Warning, "top", 6);

            }
        }
        #endregion
    }
}
