/*
 * Backs the page for locking one staff member. It takes the rep chosen on the staff page from
 * App.TempData, shows that rep's user card from the active location, and sends a lock with a
 * message. The message starts pre-filled with a see-me text that names the current user and can be
 * cleared. LockRep sends it through the data service and goes back to the previous page on
 * success.
 */
using lordanex.Models;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class StaffLockViewModel : BaseViewModel
    {
        #region Property Members
        private IDataService _dataService;
        private UserDetail _currentUser;
        private double _pageWidthRequest;
        private double _pageHalfWidth;
        private string _seeMeText;
        private string _lockMessage;
        private bool _isAndroidDevice;
        private bool _isIOSDevice;
        /// <summary>
        /// Set from App.TempData in the constructor; its Id identifies the rep for both the card
        /// lookup and the lock call.
        /// </summary>
        private RepListView _selectedRep;
        #endregion

        #region Constructor
        public StaffLockViewModel()
        {
            App.AddPageLoadLog("StaffLockView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            _dataService = new DataRepository();
            IsBusy = false;
            CurrentUser = new UserDetail();
            SelectedRep = new RepListView();
            PageWidthRequest = ScreenWidth;
            // Half the screen width, e.g. 400 gives 200.
            PageHalfWidth = ScreenWidth / 2;
            CancelButton = new Command(CancelButtonClicked);
            IsAndroidDevice = DeviceInfo.Platform == DevicePlatform.Android;
            IsIOSDevice = DeviceInfo.Platform == DevicePlatform.iOS;
            // The staff page sets App.TempData just before navigating here, and the cast throws if
            // it holds another type. This must run before UpdateCurrentUserDetails, which looks
            // the rep up by SelectedRep.Id.
            SelectedRep = (RepListView)App.TempData;
            UpdateCurrentUserDetails();
            // Pre-fills LockMessage through a dispatch queued to the main thread.
            DefaultTextCommand.Execute(null);
            App.ShowHideBusy(false, "");
        }
        #endregion

        #region Public Properties

        public UserDetail CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                SetProperty(ref _currentUser, value);
            }
        }

        public double PageWidthRequest
        {
            get { return _pageWidthRequest; }
            set { SetProperty(ref _pageWidthRequest, value); }
        }

        public double PageHalfWidth
        {
            get { return _pageHalfWidth; }
            set { SetProperty(ref _pageHalfWidth, value); }
        }

        public string SeeMeText
        {
            get { return _seeMeText; }
            set { SetProperty(ref _seeMeText, value); }
        }

        public string LockMessage
        {
            get { return _lockMessage; }
            set { SetProperty(ref _lockMessage, value); }
        }

        public bool IsAndroidDevice
        {
            get { return _isAndroidDevice; }
            set { SetProperty(ref _isAndroidDevice, value); }
        }

        public bool IsIOSDevice
        {
            get { return _isIOSDevice; }
            set { SetProperty(ref _isIOSDevice, value); }
        }

        public RepListView SelectedRep
        {
            get { return _selectedRep; }
            set { SetProperty(ref _selectedRep, value); }
        }
        #endregion

        #region Command
        /// <summary>
        /// Each read builds a new command; CancelButton, by contrast, is created once in the
        /// constructor.
        /// </summary>
        public ICommand LockCommand => new Command(LockRep);

        /// <summary>
        /// The text has the form See me (name), using the session's FriendlyName.
        /// </summary>
        public Command DefaultTextCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LockMessage = "See me (" + App.Session.FriendlyName + ")";
                    });
                });
            }
        }

        public Command ClearTextCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LockMessage = string.Empty;
                    });
                });
            }
        }

        /// <summary>
        /// The parameter is ignored; the .. route pops one page off the Shell stack.
        /// </summary>
        public Command BackCommand
        {
            get
            {
                return new Command<object>((obj) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Shell.Current.GoToAsync("..");
                    });
                });
            }
        }

        public ICommand CancelButton { get; }
        #endregion

        #region Private Method
        private void UpdateCurrentUserDetails()
        {
            // Finds the rep card in the active location's reps; it throws if the location is not
            // found, and a person who is not found has no card to show.
            var user = App.Session.Locations.Where(i => i.LocationId == App.SessionGetActiveLocation(false).LocationId)
                .Select(i => i.Reps).FirstOrDefault().FirstOrDefault(i => i.PersonId == SelectedRep.Id)?.UserCard;
            // A rep that is not found leaves CurrentUser as the empty UserDetail set in the
            // constructor.
            if (user == null) return;
            // The card's location label is replaced so that it reads Representative.
            user.LocationName = "Representative";
            CurrentUser = user;
        }

        /// <summary>
        /// An empty or null message stops here with a warning toast and no service call. The data
        /// service returns 1 for success; any other value keeps the page open and shows an error
        /// toast.
        /// </summary>
        private async void LockRep()
        {
            if (!string.IsNullOrEmpty(LockMessage))
            {
                IsBusy = true;
                BusyMessage = "Loading...";
                int returnValue = await _dataService.Lock(SelectedRep.Id, App.Session.FriendlyName, LockMessage);
                if (returnValue == 1)
                {
                    App.Toast("Lock complete", AppConstants.TypeOfToast.Info, "top", 3);
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    App.Toast("Lock failed", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
                BusyMessage = string.Empty;
                IsBusy = false;
            }
            else
            {
                App.Toast("Please enter a lock message", AppConstants.TypeOfToast.Warning, "top", 6);
            }
        }

        /// <summary>
        /// Sets SeeMeText in the same see-me form as DefaultTextCommand and does nothing without a
        /// session.
        /// </summary>
        public Command InitDataCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (App.Session != null)
                    {
                        SeeMeText = "See me (" + App.Session.FriendlyName + ")";
                    }
                });
            }
        }

        private async void CancelButtonClicked()
        {
            await Shell.Current.GoToAsync("..");
        }
        #endregion
    }
}
