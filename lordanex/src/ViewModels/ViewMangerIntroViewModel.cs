/*
 * Drives a Xamarin.Forms manager-intro screen. It builds a list of manager rows from the active
 * location's reps, lets the user pick one, and then either records an intro or mails intro
 * requests. The constructor reads the chosen rep from App.TempData and looks up that rep's user
 * card, but the list is filled only when InitDataCommand or RefreshCommand runs. The session role
 * picks both the list and the action: a role below FloorOnly marks the intro through
 * ManagerIntroMarkV2, exactly FloorOnly sends mail, and any higher role gets an empty list and
 * makes no data call. After the OK command, Shell navigates to the home route.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class ViewMangerIntroViewModel : BaseViewModel
    {
        /// <summary>
        /// The three size fields below are set once in the constructor from the base class's screen
        /// size.
        /// </summary>
        private double _pageHalfWidth;
        private double _pageWidthRequest;
        private double _pageHeightRequest;
        private string _mgrIntroQuestion;
        private IDataService _dataService;
        private RepListView _selectedRow;
        private bool _isManagerSelectionFrame;
        private bool _isManagerConfirmFrame;
        private string _managerIntroConfirmMessage;
        /// <summary>
        /// Rep handed over through App.TempData. Its Id selects CurrentUser's card and the mail
        /// argument, and its ListHistoryId goes into the intro mark.
        /// </summary>
        private RepListView _selectedRep;
        private UserDetail _currentUser;

        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set => SetProperty(ref _pageHalfWidth, value);
        }

        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }
        
        public string MgrIntroQuestion
        {
            get => _mgrIntroQuestion;
            set => SetProperty(ref _mgrIntroQuestion, value);
        }

        /// <summary>
        /// Rows bound to the list. For a FloorOnly user the first row is the Id -1 "first
        /// available" placeholder.
        /// </summary>
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        public RepListView SelectedRow
        {
            get => _selectedRow;
            set
            {
                // SetProperty runs first, so a null value is stored and the early return leaves
                // MgrIntroQuestion holding its previous text.
                SetProperty(ref _selectedRow, value);
                if (_selectedRow == null)
                {
                    return;
                }

                // Example: a non-rep choosing a row named X sees "Mark intro with X?". A FloorOnly
                // user sees "Request Manager X", or the first-available text for the Id -1 row.
                // Roles above FloorOnly also fall through to the first-available text.
                MgrIntroQuestion = IsLoggedInUserNotARep()
                    ? "Mark intro with " + _selectedRow.FriendlyName + "?"
                    : IsLoggedInUserARep() && SelectedRow.Id != -1
                        ? "Request Manager " + _selectedRow.FriendlyName
                        : "Request First Available Manager";
            }
        }
        
        public bool IsManagerSelectionFrame
        {
            get => _isManagerSelectionFrame;
            set => SetProperty(ref _isManagerSelectionFrame, value);
        }

        public bool IsManagerConfirmFrame
        {
            get => _isManagerConfirmFrame;
            set => SetProperty(ref _isManagerConfirmFrame, value);
        }

        public string ManagerIntroConfirmMessage
        {
            get => _managerIntroConfirmMessage;
            set => SetProperty(ref _managerIntroConfirmMessage, value);
        }

        public RepListView SelectedRep
        {
            get => _selectedRep;
            set => SetProperty(ref _selectedRep, value);
        }

        public UserDetail CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        /// <summary>
        /// Each read builds a new Command. It pops one Shell level, with the navigation posted to
        /// the main thread.
        /// </summary>
        public Command BackCommand => new Command(obj =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("..");
            });
        });

        public ICommand CancelButton { get; }
        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Each read wraps CommandOkButton in a new Command that takes the tapped row as its
        /// parameter.
        /// </summary>
        public ICommand OkButtonCommand => new Command<RepListView>(CommandOkButton);

        /// <summary>
        /// A null target returns at once, with no busy overlay and no navigation.
        /// </summary>
        private async void CommandOkButton(RepListView targetManager)
        {
            if (targetManager != null)
            {
                App.ShowHideBusy(true, "Processing...");

                if (IsLoggedInUserNotARep())
                {
                    // The intro is recorded against CurrentUser.Id, the card found for
                    // SelectedRep, together with the active location's time offset and the session
                    // person.
                    await _dataService.ManagerIntroMarkV2(App.Session.CurrentListId,
                        CurrentUser.Id, 
                        targetManager.Id,
                        targetManager.FriendlyName, 
                        SelectedRep.ListHistoryId,
                        App.SessionGetActiveLocation().TimeOffset,
                        App.Session.PersonId);
                }
                else if (IsLoggedInUserARep())
                {
                    var msg = App.Session.FriendlyName + " is requesting manager intro";
                    // A real manager gets a single mail. The Id -1 placeholder instead fans the
                    // request out to every listed manager.
                    if (targetManager.Id != -1)
                    {
                        await _dataService.MobileMailSend(string.Empty, "Lordanex - Manager intro request", msg,
                            targetManager.Id, SelectedRep.Id);
                    }
                    else
                    {
                        // ToList takes a snapshot, so changes to the observable collection between
                        // awaits cannot break the enumeration. Mails go out one at a time, in list
                        // order.
                        // The "first available" row (Id -1) is no manager and gets no mail.
                        foreach (var person in FirstDataCollection.Where(p => p.Id != -1).ToList())
                        {
                            await _dataService.MobileMailSend(string.Empty, "Lordanex - Manager intro request", msg,
                                person.Id, SelectedRep.Id);
                        }
                    }
                }
               
                // Navigation to home comes before the overlay is hidden, so the overlay stays up
                // through both the data calls and the page change.
                await LoadActivityPage();
                App.ShowHideBusy(false, "Processing...");
            }
        }

        public ICommand CancelButtonCommand => new Command(CommandCancelButton);

        /// <summary>
        /// Returns to the selection frame. Because the SelectedRow setter stops on null, the
        /// question text is not reset here.
        /// </summary>
        private void CommandCancelButton()
        {
            SelectedRow = null;
            IsManagerSelectionFrame = true;
            IsManagerConfirmFrame = false;
        }

        public ICommand RowTapCommand => new Command<RepListView>(SelectedRowCommand);

        /// <summary>
        /// Only swaps the frames and sets the confirm text. The wording speaks of marking an
        /// introduction whatever the user's role.
        /// </summary>
        private void SelectedRowCommand(RepListView targetManager)
        {
            ManagerIntroConfirmMessage =
                "Are you sure you want to mark introduction with " + targetManager.FriendlyName + "?";
            IsManagerSelectionFrame = false;
            IsManagerConfirmFrame = true;
        }

        /// <summary>
        /// Order matters: SelectedRep must be read from App.TempData before
        /// UpdateCurrentUserDetails filters by its Id. The cast throws if TempData holds another
        /// type.
        /// </summary>
        public ViewMangerIntroViewModel()
        {
            App.AddPageLoadLog("ViewMangerIntroView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            Title = "MGR INTRO";
            _dataService = new DataRepository();
            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            IsManagerSelectionFrame = true;
            IsManagerConfirmFrame = false;

            PageHeightRequest = ScreenHeight;
            // For example, a screen width of 400 gives a half width of 200.
            PageHalfWidth = ScreenWidth / 2;
            PageWidthRequest = ScreenWidth;

            // Heading shown before any row is selected. Later the SelectedRow setter replaces it.
            MgrIntroQuestion = IsLoggedInUserNotARep() ? "Confirm Manager Intro" : "Request Manager Intro";
           
            RefreshCommand = new Command(ExecuteRefreshCommand);
            CancelButton = new Command(CancelButtonClicked);

            SelectedRep = (RepListView) App.TempData;
            UpdateCurrentUserDetails();
            App.ShowHideBusy(false, string.Empty);
        }

        private static bool IsLoggedInUserNotARep()
        {
            // Treats every role whose numeric value is below FloorOnly as a manager.
            return App.Session.RoleId < (int)AppConstants.UserRoles.FloorOnly;
        }

        /// <summary>
        /// Each read builds a new Command. Running it reloads the rows from the active location's
        /// reps.
        /// </summary>
        public Command InitDataCommand => new Command(() => { LoadListData(); });

        private void LoadListData()
        {
            var staffList = App.SessionGetActiveLocation().Reps;
            InitDataFromRaw(staffList);
        }

        private void InitDataFromRaw(List<Reps> staffList)
        {
            // Clearing first keeps repeated loads from duplicating rows.
            FirstDataCollection.Clear();

            // Non-reps with manager hand-off see all managers. Without hand-off they see only
            // their own row. FloorOnly users get the placeholder first, then all managers.
            if (App.SessionGetActiveList().IsMgrHandOff && IsLoggedInUserNotARep())
            {
                CreateAllManagerCollection(staffList);
            }
            else if (!App.SessionGetActiveList().IsMgrHandOff && IsLoggedInUserNotARep())
            {
                CreateSingleManagerCollection(staffList);
            }
            else if (IsLoggedInUserARep())
            {
                FirstDataCollection.Add(AddRequestMgr());
                CreateAllManagerCollection(staffList);
            }
        }

        private static bool IsLoggedInUserARep()
        {
            return App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly;
        }

        private static RepListView AddRequestMgr()
        {
            return new RepListView
            {
                Id = -1,
                FriendlyName = string.Empty,
                Description = "Request First Avail Mgr",
                AvatarLink = string.Empty,
                IsAvatarEnabled = false,
                AvatarIndex = 0,
                IsRowNum = false,
                MobileNumber = string.Empty,
                IsSelection = true
            };
        }

        private void CreateSingleManagerCollection(List<Reps> staffList)
        {
            // Keeps only the logged-in person, and only if their role is below FloorOnly. When no
            // entry matches, the list stays empty and the data error alert is shown instead.
            var repFullDetail = staffList.Where(i => i.RoleId < (int)AppConstants.UserRoles.FloorOnly).Where(i => i.PersonId == App.Session.PersonId).Select(staff => new RepListView
                {
                    Id = staff.PersonId,
                    FriendlyName = staff.UserCard.FriendlyName,
                    Description = string.Empty,
                    AvatarLink = staff.UserCard.AvatarLink,
                    IsAvatarEnabled = true,
                    AvatarIndex = staff.UserCard.AvatarIndex,
                    IsRowNum = false,
                    MobileNumber = staff.MobileNumber,
                    IsSelection = true
                })
                .FirstOrDefault();

            if (repFullDetail != null)
            {
                FirstDataCollection.Add(repFullDetail);
            }
            else
            {
                App.Alert("Data Error:035", "Please contact Lordanex", "CLOSE");
            }
        }

        private void CreateAllManagerCollection(List<Reps> staffList)
        {
            // Managers with IsManagerTurnOff set are left out. The rows keep the order of
            // staffList.
            foreach (var staff in staffList.Where(i => i.RoleId < (int)AppConstants.UserRoles.FloorOnly).Where(i => i.IsManagerTurnOff == false))
            {
                var repFriendlyAndName = new RepListView
                {
                    Id = staff.PersonId,
                    FriendlyName = staff.UserCard.FriendlyName,
                    Description = string.Empty,
                    AvatarLink = staff.UserCard.AvatarLink,
                    IsAvatarEnabled = true,
                    AvatarIndex = staff.UserCard.AvatarIndex,
                    IsRowNum = false,
                    MobileNumber = staff.MobileNumber,
                    IsSelection = true
                };

                FirstDataCollection.Add(repFriendlyAndName);
            }
        }

        private void UpdateCurrentUserDetails()
        {
            // Finds the active location in the session by LocationId, takes that location's reps,
            // then the rep whose PersonId equals SelectedRep.Id.
            var userCard = App.Session.Locations
                .Where(i => i.LocationId == App.SessionGetActiveLocation().LocationId)
                .Select(i => i.Reps)
                .FirstOrDefault()
                .FirstOrDefault(i => i.PersonId == SelectedRep.Id)
                ?.UserCard;

            // A rep missing from the session's reps has no card to show.
            if (userCard == null) return;
            // Stamps the active location's name on the card before exposing it as CurrentUser.
            userCard.LocationName = App.SessionGetActiveLocation().Name;
            CurrentUser = userCard;
        }

        private void ExecuteRefreshCommand()
        {
            IsBusy = true;
            // The IsRefreshing flag stops a second refresh from starting while one is under way.
            // The reload itself runs synchronously through InitDataCommand.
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
        /// Unlike CancelButtonCommand, which only switches frames, this command leaves the page by
        /// popping one Shell level.
        /// </summary>
        private async void CancelButtonClicked()
        {
            await Shell.Current.GoToAsync("..");
        }

        private static async System.Threading.Tasks.Task LoadActivityPage()
        {
            // The "///" prefix makes this an absolute route to home rather than a push onto the
            // current stack.
            await Shell.Current.GoToAsync("///home");
        }
    }
}
