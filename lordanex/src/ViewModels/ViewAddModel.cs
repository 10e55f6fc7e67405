/*
 * Backs a page that lists floor-only reps from the session's current list and lets the user either
 * dispatch one of them or record a walk-in guest with no rep. The constructor builds the data
 * service and commands, and it uses App.TempData and the active list to decide whether the
 * unassigned-guest section shows. The rep list is filled only when InitDataCommand runs, either
 * directly or through RefreshCommand, which also rebuilds the search bar data and starts the
 * one-second delay before BackCommand works. Typing into SearchText hands the current collection
 * to the base class's search command. Choosing a rep goes through CommandRepSelect, and
 * SaveCommand saves the guest, with CanExecute switched off and on around the save.
 */
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace lordanex.ViewModels
#pragma warning restore IDE1006 // Naming Styles
{
    public class ViewAddModel : BaseViewModel, INotifyPropertyChanged
    {
        #region Fields
#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Created in the constructor as a DataRepository; used both for the live up-list check
        /// when a rep is selected and for saving the unattended guest.
        /// </summary>
        private IDataService _dataService;
#pragma warning restore IDE1006 // Naming Styles
        private RepListView _selectedRep;
        private AddRepDto _currentAddRep;
        private string _searchText;
        private string _guestFirstName = string.Empty;
        private string _guestLastName = string.Empty;
        private string _guestComment = string.Empty;
        /// <summary>
        /// Set only in the constructor, and only when all three of its conditions on the incoming
        /// rep and the active list hold.
        /// </summary>
        private bool _isUnassignedDisplay;
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        /// <summary>
        /// Stays false until one second after InitDataFromRepList finishes, and BackCommand does
        /// nothing while it is false.
        /// </summary>
        private bool _pageLoaded;
        /// <summary>
        /// Starts true so saving is available before any save has run; SaveCommand's predicate
        /// reads this field directly.
        /// </summary>
        private bool _canExecute = true;
        /// <summary>
        /// Cleared and refilled in place on reload, and replaced only when a refresh finds it null.
        /// </summary>
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        #endregion

        #region Properties

        public RepListView SelectedRep
        {
            get => _selectedRep;
            set
            {
                SetProperty(ref _selectedRep, value);
            }
        }

        public AddRepDto CurrentAddRep
        {
            get => _currentAddRep;
            set
            {
                SetProperty(ref _currentAddRep, value);
            }
        }

        // Bind Search Control
        public string SearchText
        {
            get => _searchText;
            set
            {
                // The search runs only when SetProperty reports a change, so setting the same text
                // again triggers nothing.
                if (SetProperty(ref _searchText, value))
                {
                    // The query is paired with the live collection, while PerformSearchDatas
                    // already holds the unfiltered copy made by UpdateSearchBarData.
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        public string GuestFirstName
        {
            get => _guestFirstName;
            set => SetProperty(ref _guestFirstName, value);
        }
        public string GuestLastName
        {
            get => _guestLastName;
            set => SetProperty(ref _guestLastName, value);
        }
        public string GuestComment
        {
            get => _guestComment;
            set
            {
                SetProperty(ref _guestComment, value);
            }
        }

        public bool IsUnassignedDisplay
        {
            get => _isUnassignedDisplay;
            set => SetProperty(ref _isUnassignedDisplay, value);
        }

        public bool CanExecute
        {
            get => _canExecute;
            set
            {
                SetProperty(ref _canExecute, value);
                // ChangeCanExecute makes bound controls query SaveCommand's predicate again; it is
                // called on every set, even when the value did not change.
                SaveCommand?.ChangeCanExecute();
            }
        }

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set
            {
                SetProperty(ref _pageHeightRequest, value);
            }
        }
        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set
            {
                SetProperty(ref _pageWidthRequest, value);
            }
        }

        public bool PageLoaded
        {
            get => _pageLoaded;
            set => SetProperty(ref _pageLoaded, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new Command is built on each read; ".." pops back one page, but only once PageLoaded
        /// has turned true.
        /// </summary>
        public Command BackCommand
        {
            get
            {
                return new Command(async (obj) =>
                {
                    if (PageLoaded) await Shell.Current.GoToAsync("..");
                });
            }
        }

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Built anew on each read, it reloads from the session's current list reps each time it
        /// runs, so a refresh picks up whatever the session holds then.
        /// </summary>
        public Command InitDataCommand
        {
            get
            {
                return new Command(() =>
                {
                    InitDataFromRepList(App.SessionCurrentListReps());
                });
            }
        }

        public ICommand RepSelectCommand => new Command(CommandRepSelect);

        /// <summary>
        /// Runs as async void: the command returns at the first await and the rest finishes later
        /// on its own.
        /// </summary>
        private async void CommandRepSelect()
        {
            // With no rep picked, the busy overlay is hidden and nothing else happens.
            if (SelectedRep == null)
            {
                App.ShowHideBusy(false, "");
                return;
            }

            // If current user is seating, warn if specific rep is already seated
            // Check if current user is a seater
            if (App.Session.RoleId < (int)AppConstants.UserRoles.FloorOnly)
            {
                // Only roles with a lower id than FloorOnly reach this check; the list is fetched
                // with the active location's time offset, and with no active location the check is
                // skipped.
                var currentLocation = App.SessionGetActiveLocation();
                if (currentLocation != null)
                {
                    var currentList = await _dataService.Lists(App.Session.CurrentListId, App.ServerAvatarIndex, currentLocation.TimeOffset);
                    if (currentList != null && currentList.UpList != null)
                    {
                        // Reps are matched by PersonId against the selected rep's Id; a match
                        // shows a warning and returns before dispatch, leaving SelectedRep set.
                        var repInCurrentUpList = currentList.UpList.FirstOrDefault(x => x.PersonId == SelectedRep.Id);
                        if (repInCurrentUpList != null)
                        {
                            App.Toast(SelectedRep.FriendlyName + " is already on position list.", AppConstants.TypeOfToast.Warning);
                            return;
                        }
                    }
                }
            }

            // Dispatch with service finder
            var returnValue = await MoveService.DispatchFinder(_dataService, SelectedRep, "RepSelection");
            // If successful, close page
            if (returnValue) await Shell.Current.GoToAsync("..");

            //Reset selected rep
            SelectedRep = null;
        }

        /// <summary>
        /// Assigned in the constructor, and its availability follows the CanExecute property.
        /// </summary>
        public Command SaveCommand { get; private set; }
        #endregion

        /// <summary>
        /// Loads no reps itself, so the list stays empty until InitDataCommand runs. App.TempData
        /// must hold a RepListView and an active list must exist, because both are read without
        /// null checks.
        /// </summary>
        public ViewAddModel()
        {
            App.AddPageLoadLog("ViewAdd Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            IsBusy = true;
            _dataService = new DataRepository();
            
            RefreshCommand = new Command(ExecuteRefreshCommand);

            // The CanExecute predicate reads the field; the CanExecute setter re-evaluates it.
            SaveCommand = new Command(() => SaveUnAttendedGuest(), () => _canExecute);

            IsBusy = false;

            RepListView repHistView = (RepListView)App.TempData;
            AppConstants.ServiceType serviceType = (AppConstants.ServiceType)App.SessionGetActiveList().ServiceTypeId;

            // Example: a rep with PositionCount 0 on a guest wait queue whose service type is not
            // FoodAndBeverage shows the unassigned section; PositionCount 1 leaves it hidden.
            if (repHistView.PositionCount == 0 && serviceType != AppConstants.ServiceType.FoodAndBeverage && App.SessionGetActiveList().IsGuestWaitQueue)
            {
                IsUnassignedDisplay = true;
            }
            PageLoaded = false;
            App.ShowHideBusy(false, "");
        }

        #region Methods

        /// <summary>
        /// Keeps only reps whose RoleId equals FloorOnly and maps each one with its turn-to and
        /// finance fields blanked; for example, five reps of which two are floor-only give a
        /// collection of two.
        /// </summary>
        public void InitDataFromRepList(System.Collections.Generic.List<Reps> reps)
        {
            FirstDataCollection.Clear();
            var floorReps = reps.Where(i => i.RoleId == (int)AppConstants.UserRoles.FloorOnly);

            foreach (var rep in floorReps)
            {
                var repToAdd = new RepListView()
                {
                    Id = rep.PersonId,
                    FriendlyName = rep.UserCard.FriendlyName,
                    AvatarLink = rep.UserCard.AvatarLink,
                    IsAvatarEnabled = true,
                    AvatarIndex = rep.UserCard.AvatarIndex,
                    TurnToAvatarIndex = 0,
                    FinanceTurnToAvatarIndex = 0,
                    StatusId = 0,
                    TurnToFriendlyName = string.Empty,
                    TurnToAvatarLink = string.Empty,
                    FinanceTurnToFriendlyName = string.Empty,
                    FinanceTurnToAvatarLink = string.Empty,
                    BreadCrumbIcon = string.Empty,
                    IsRowNum = false,
                    TeamColor = rep.TeamColor
                };
                FirstDataCollection.Add(repToAdd);
                // Runs after every add, so the search data is rebuilt once per rep and matches the
                // full list only after the last one.
                UpdateSearchBarData();
            }

            // Just grab the first rep
            if (FirstDataCollection != null)
            {
                if (FirstDataCollection.Any())
                {
                    // Assigns the backing field, so no change notification is raised for this
                    // preselected rep.
                    _selectedRep = FirstDataCollection.FirstOrDefault();
                }
                else
                {
                    App.Alert("Data Error:030", "Please contact Lordanex", "CLOSE");
                }
            }
            else
            {
                App.Alert("Data Error:031", "Please contact Lordanex", "CLOSE");
            }
            BusyMessage = string.Empty;
            IsBusy = false;

            // The timer fires once, a second after the load. BackCommand does nothing until then.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                PageLoaded = true;
                // Returning false stops the timer after this single tick.
                return false;
            });
        }
        private void UpdateSearchBarData()
        {
            if (App.Session != null)
            {
                // True when the signed-in user's id is among the listed reps; both the search bar
                // and its info panel receive this flag.
                var isCurrentUserPresent = FirstDataCollection
                            .Where(i => i.Id == App.Session.UserDetails.Id).Count() > 0 ? true : false;

                // ToList makes a separate list, so later clears of FirstDataCollection leave this
                // original copy intact.
                PerformSearchDatas = new PerformSearchData
                {
                    OriginalRepListDatas = FirstDataCollection.ToList()
                };
                SearchBarData = new SearchBarView
                {
                    TagName = "addrep",
                    DisplayName = "add rep",
                    AvailableCount = FirstDataCollection.Count(),
                    IsCurrentUserPresent = isCurrentUserPresent,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType
                };
                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = isCurrentUserPresent
                };

                UserDetailData = App.Session.UserDetails;
            }
            else
            {
                App.Alert("Data Error:032", "Please contact Lordanex", "CLOSE");
            }
        }

        private void ExecuteRefreshCommand()
        {
            IsBusy = true;
            // A second refresh that arrives while one is running returns here without reloading.
            if (IsRefreshing)
                return;

            IsRefreshing = true;

            if (FirstDataCollection != null)
            {
                FirstDataCollection.Clear();
            }
            else
            {
                FirstDataCollection = new ObservableRangeCollection<RepListView>();
            }

            // InitDataCommand runs synchronously, so IsRefreshing is cleared only after the
            // collection has been refilled.
            InitDataCommand.Execute(null);
            IsRefreshing = false;
            IsBusy = false;
        }


        /// <summary>
        /// Handles the walk-in guest who has no assigned staff member. At least one of first name,
        /// last name or comment must be non-empty; whitespace-only input passes this check and is
        /// trimmed afterwards. The DTO is filled from SelectedRep, which a finished rep dispatch
        /// clears; the guest is then saved with no rep.
        /// </summary>
        private void SaveUnAttendedGuest()
        {
            // CanExecute is set back to true once the save has finished (or was refused), so a
            // second tap is blocked while the save is still in flight.
            CanExecute = false;

            // Whitespace passes this check: a first name of "  " is not null or empty, so the save
            // goes ahead and trims it to an empty value.
            if (string.IsNullOrEmpty(_guestFirstName) && string.IsNullOrEmpty(_guestLastName) && string.IsNullOrEmpty(_guestComment))
            {
                App.Toast("First Name and Last Name OR Comment are required", AppConstants.TypeOfToast.Info);
                CanExecute = true;
            }
            else
            {
                // The save is queued on the main thread, so this method returns while CanExecute
                // is still false.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    App.ShowHideBusy(true, "Processing...");
                    var currentLocation = App.SessionGetActiveLocation();
                    // With no SelectedRep, UserId falls back to 0 and FriendlyName and
                    // MobileNumber to null; the same UserId is also passed to the service as its
                    // own argument.
                    var newUnAttendedGuestAdd = new UnAttendedGuestDto()
                    {
                        UserId = SelectedRep?.Id ?? 0,
                        FriendlyName = SelectedRep?.FriendlyName,
                        GuestComment = _guestComment.TrimIfNotNull(),
                        GuestFirstName = _guestFirstName.TrimIfNotNull(),
                        GuestLastName = _guestLastName.TrimIfNotNull(),
                        LocationId = App.Session.CurrentLocationId,
                        TimeOffset = currentLocation.TimeOffset,
                        UpdatedBy = App.Session.FriendlyName,
                        UpdatedById = App.Session.PersonId,
                        MobileNumber = SelectedRep?.MobileNumber
                    };
                    await _dataService.UnAttendedGuestAdd(newUnAttendedGuestAdd, App.Session.CurrentListId, newUnAttendedGuestAdd.UserId);
                    // "///home" is an absolute Shell route, so it jumps to home rather than
                    // popping one page as BackCommand does.
                    await Shell.Current.GoToAsync("///home");
                    App.ShowHideBusy(false, "Processing...");
                    // Saving is re-enabled only after both the service call and the navigation
                    // have completed.
                    CanExecute = true;
                });
            }
        }

        #endregion
    }
}
