/*
 * Loads the active location's staff into FirstDataCollection and offers actions on each person:
 * call, lock, unlock and sign in as a clone. InitDataCommand drives loading: LoadListData fetches
 * through Staff, InitDataFromRaw turns each StaffModel into a RepListView, and UpdateSearchBarData
 * rebuilds the search and header data from the finished collection. Typing into SearchText hands
 * the current collection to the base search command. Locking passes the chosen rep to the lock
 * page through App.TempData, while unlocking asks for confirmation, calls the service and
 * refreshes.
 */
using lordanex.Helpers;
using lordanex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class StaffViewModel : BaseViewModel
    {
        #region Property Members
        private IDataService _dataService;
        private string _lockMessage;
        private string _searchText;
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private bool _isTNUAdmin;
        #endregion

        #region Public Properties
        /// <summary>
        /// Rows shown on the page; each load refills them in full.
        /// </summary>
        public Helpers.CollectionHelper.ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }
        public string LockMessage
        {
            get { return _lockMessage; }
            set { SetProperty(ref _lockMessage, value); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The search runs only when the text actually changes. PerformSearchDatas is the
                // object UpdateSearchBarData creates after each load, holding the unfiltered rows
                // as OriginalRepListDatas.
                if (SetProperty(ref _searchText, value))
                {
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        public double PageHeightRequest
        {
            get { return _pageHeightRequest; }
            set { SetProperty(ref _pageHeightRequest, value); }
        }

        public double PageWidthRequest
        {
            get { return _pageWidthRequest; }
            set { SetProperty(ref _pageWidthRequest, value); }
        }

        public bool IsTNUAdmin
        {
            get { return _isTNUAdmin; }
            set { SetProperty(ref _isTNUAdmin, value); }
        }
        #endregion

        #region Command
        public ICommand RefreshCommand { get; }

        public ICommand CallCommand => new Command<RepListView>(CallUser);

        public ICommand LockCommand => new Command<RepListView>(LockRep);

        public ICommand UnLockCommand => new Command<RepListView>(UnLockRep);

        public ICommand LoginAsCommand => new Command<RepListView>(LoginAs);

        /// <summary>
        /// Replaces the base avatar command with an empty action, so avatar taps on this page do
        /// nothing.
        /// </summary>
        public override ICommand AvatarClickCommand => new Command<object>((data) =>
        {
        });

        #endregion

        #region Constructor
        public StaffViewModel()
        {
            App.ShowHideBusy(true, "Loading...");
            App.AddPageLoadLog("StaffView Page Loaded");

            Title = "STAFF";
            IsBusy = true;
            _dataService = new DataRepository();
            FirstDataCollection = new Helpers.CollectionHelper.ObservableRangeCollection<RepListView>();
            RefreshCommand = new Command(ExecuteRefreshCommand);
            IsBusy = false;
            // Leaves 100 units for other content, e.g. a screen 800 high gives 700.
            PageHeightRequest = ScreenHeight - 100;
            PageWidthRequest = ScreenWidth;
            App.ShowHideBusy(false, "");
        }

        /// <summary>
        /// Each read returns a new command; ExecuteRefreshCommand also runs it to reload.
        /// </summary>
        public Command InitDataCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await LoadListData();
                });
            }
        }
        #endregion

        #region Private Method
        private async Task LoadListData()
        {
            if (App.Session != null)
            {
                // Asks for role id 3, active people only, with image paths chosen by
                // App.ServerAvatarIndex.
                List<StaffModel> stafflist = await this.Staff(App.Session.CurrentLocationId, 3, true, App.ServerAvatarIndex);
                InitDataFromRaw(stafflist);
            }
            else
            {
                App.Alert("Data Error:027", "Please contact Lordanex");
            }
        }

        private void InitDataFromRaw(List<StaffModel> staffList)
        {
            // Clearing first makes a reload replace the rows instead of appending to them.
            FirstDataCollection.Clear();

            foreach (var item in staffList)
            {
                // IsNotOnHold starts as the inverse of IsOnHold: an on-hold person gets IsOnHold
                // true, IsNotOnHold false and the lock breadcrumb icon.
                bool casenotonhold;
                if (item.IsOnHold)
                {
                    casenotonhold = false;
                }
                else
                {
                    casenotonhold = true;
                }
                var i = new RepListView()
                {
                    Id = item.PersonId,
                    FriendlyName = item.FriendlyName,
                    Description = string.Empty,
                    AvatarLink = item.Avitar,
                    IsAvatarEnabled = true,
                    AvatarIndex = DataHelper.AssignTempAvatarIndex(item.Avitar),
                    TurnToAvatarIndex = 0,
                    FinanceTurnToAvatarIndex = 0,
                    StatusId = 0,
                    TurnToFriendlyName = string.Empty,
                    TurnToAvatarLink = string.Empty,
                    FinanceTurnToFriendlyName = string.Empty,
                    FinanceTurnToAvatarLink = string.Empty,
                    StatusIcon = string.Empty,
                    BreadCrumbIcon = item.IsOnHold ? IconFont.IconLock : string.Empty,
                    IsRowNum = false,
                    IsOnHold = item.IsOnHold,
                    IsNotOnHold = casenotonhold,
                    MobileNumber = item.Cell,
                    HoldBy = item.HoldBy,
                    TeamColor = item.TeamColor

                };
                // Floor-only viewers get both flags false on every row.
                if (App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly)
                {
                    i.IsOnHold = false;
                    i.IsNotOnHold = false;
                }
                // Only role id 1 gets IsTNUAdminForClone set on each row.
                i.IsTNUAdminForClone = App.Session.RoleId == 1;
                FirstDataCollection.Add(i);

            }
            // Runs after the loop so the counts and the search snapshot cover every row.
            UpdateSearchBarData();
        }

        private void ExecuteRefreshCommand()
        {
            IsBusy = true;
            // A refresh started while IsRefreshing is set returns at once.
            if (IsRefreshing)
            {
                return;
            }

            IsRefreshing = true;
            FirstDataCollection.Clear();
            InitDataCommand.Execute(null);

            IsRefreshing = false;
            IsBusy = false;
        }

        /// <summary>
        /// Wraps the data-service call in the busy flag and message and clears both once the list
        /// arrives.
        /// </summary>
        private async Task<List<StaffModel>> Staff(int locationId, int roleId, bool isActive, int imagePathIndex)
        {
            IsBusy = true;
            BusyMessage = "Loading...";
            var list = await _dataService.Staff(locationId, roleId, isActive, imagePathIndex);
            BusyMessage = string.Empty;
            IsBusy = false;
            return list;
        }

        /// <summary>
        /// Clones the session to the chosen person. The toast shows only when ValidateUser accepts
        /// the clone, but navigation to the absolute home route happens whenever cloning succeeded;
        /// a failed clone does nothing.
        /// </summary>
        private async void LoginAs(RepListView repListView)
        {
            LoginViewModel loginVM = new LoginViewModel();
            if (await loginVM.CloneSession(repListView.Id))
            {
                bool dontFollow = true;
                if (loginVM.ValidateUser(dontFollow))
                {
                    App.Toast("Successfully Cloned - Will login as " + repListView.FriendlyName, AppConstants.TypeOfToast.Info, "bottom", 10);
                }
                await Shell.Current.GoToAsync("///home");
            }
        }

        private async void LockRep(RepListView repListView)
        {
            // StaffLockViewModel reads this row from App.TempData in its constructor, so it must
            // be stored before navigating.
            App.TempData = repListView;
            Shell.Current.FlyoutIsPresented = false;
            await Shell.Current.GoToAsync("stafflock");
        }

        private async void UnLockRep(RepListView repListView)
        {
            // The confirmation names who holds the lock only for on-hold rows, as -Locked By:
            // followed by HoldBy.
            string lockMessage = repListView.IsOnHold ? "-Locked By: " + repListView.HoldBy : string.Empty;
            if (await ((Page)Shell.Current).DisplayAlert("Confirm", "Are you sure you want to Unlock " + repListView.FriendlyName + "? " + lockMessage, "OKAY", "CANCEL"))
            {
                // A return of 1 means success and triggers a full refresh of the list.
                int returnValue = await _dataService.UnLock(repListView.Id);
                if (returnValue == 1)
                {
                    App.Toast("UnLock complete", AppConstants.TypeOfToast.Info, "top", 3);
                    RefreshCommand.Execute(null);
                }
                else
                {
                    App.Toast("UnLock failed", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
                // The CRM unlock runs whether or not the first unlock succeeded. It uses the
                // active location's TimeOffset and the current user's name and person id, and each
                // result gets its own toast.
                var crmLoc = App.SessionGetActiveLocation(false);
                var crmLock = await _dataService.CrmUnlock(repListView.Id, crmLoc.TimeOffset, App.Session.FriendlyName, App.Session.PersonId);
                if (crmLock)
                {
                    App.Toast("CRM UnLock complete", AppConstants.TypeOfToast.Info, "top", 3);
                }
                else
                {
                    App.Toast("CRM UnLock failed", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
            }
        }

        private void UpdateSearchBarData()
        {
            if (App.Session != null)
            {
                // Counts rows whose Id equals the current user's, and any match marks the user
                // present; e.g. 12 rows with one match give AvailableCount 12 and
                // IsCurrentUserPresent true.
                int foundUser = FirstDataCollection.Where(i => i.Id == App.Session.UserDetails.Id).Count();
                bool isUserPresent = foundUser > 0;
                // ToList makes a separate list, so later changes to FirstDataCollection do not
                // alter the unfiltered rows the search starts from.
                PerformSearchDatas = new PerformSearchData
                {
                    OriginalRepListDatas = FirstDataCollection.ToList()
                };
                SearchBarData = new SearchBarView
                {
                    TagName = "staff",
                    DisplayName = "staff",
                    AvailableCount = FirstDataCollection.Count(),
                    IsCurrentUserPresent = isUserPresent,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType
                };

                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = isUserPresent
                };
                UserDetailData = App.Session.UserDetails;
            }
            else
            {
                App.Alert("Data Error:028", "Please contact Lordanex");
            }
        }

        private void CallUser(RepListView repListView)
        {
            // Dialing is tried only on a physical device; emulators and simulators get a warning
            // toast.
            if (DeviceInfo.DeviceType == DeviceType.Physical)
            {
                try
                {
                    PhoneDialer.Open(repListView.MobileNumber);
                }
                catch (ArgumentNullException)
                {
                    // Number was null or white space
                    App.Toast("Number was null or white space", AppConstants.TypeOfToast.Warning, "top", 6);
                }
                catch (FeatureNotSupportedException)
                {
                    // Phone Dialer is not supported on this device.
                    App.Toast("Phone Dialer is not supported on this device", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
                catch (Exception)
                {
                    // Other error has occurred.
                    App.Alert("Data Error:029", "Please contact Lordanex");
                }
            }
            else
            {
                App.Toast("This will not work on simulator", AppConstants.TypeOfToast.Warning, "top", 6);
            }
        }
        #endregion
    }
}
