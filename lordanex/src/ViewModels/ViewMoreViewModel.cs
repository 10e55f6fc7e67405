/*
 * View model for a "more" page of actions on one rep, the rep being read from App.TempData when it
 * is constructed. The constructor works out every visibility, opacity and label flag once, from
 * the selected rep, the session's role, the active list and the active location; nothing
 * recomputes them afterwards. Each command re-checks its own flag before navigating through Shell
 * routes, because the commands carry no CanExecute. Only the rep-intro completion calls the data
 * service, and on success it returns to the home route.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using lordanex.Views;

using Xamarin.Forms;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;

namespace lordanex.ViewModels
{
    public class ViewMoreViewModel : BaseViewModel
    {
        #region fields

        /// <summary>
        /// Created in the constructor; only RepIntroActivity uses it, to complete an intro.
        /// </summary>
        IDataService _dataService;
        #endregion fields

        #region properties

        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        public static RepStatusDto CurrentRepStatusDto { get; set; }

        private RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get => _selectedRep;
            set => SetProperty(ref _selectedRep, value);
        }

        private UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        private bool _isAssignVisible;
        public bool IsAssignVisible
        {
            get => _isAssignVisible;
            set => SetProperty(ref _isAssignVisible, value);
        }

        private bool _isRepIntroVisible;
        public bool IsRepIntroVisible
        {
            get => _isRepIntroVisible;
            set => SetProperty(ref _isRepIntroVisible, value);
        }

        private bool _isRepDriveVisible;
        public bool IsRepDriveVisible
        {
            get => _isRepDriveVisible;
            set => SetProperty(ref _isRepDriveVisible, value);
        }

        private double _repDriveOpacity;
        public double RepDriveOpacity
        {
            get => _repDriveOpacity;
            set => SetProperty(ref _repDriveOpacity, value);
        }

        private bool _isMgrIntroVisible;
        public bool IsMgrIntroVisible
        {
            get => _isMgrIntroVisible;
            set => SetProperty(ref _isMgrIntroVisible, value);
        }

        private double _assignOpacity;
        public double AssignOpacity
        {
            get => _assignOpacity;
            set => SetProperty(ref _assignOpacity, value);
        }

        private string _assignButtonText = "ASSIGN";
        public string AssignButtonText
        {
            get => _assignButtonText;
            set => SetProperty(ref _assignButtonText, value);
        }

        private bool _isButtonUnAssign;
        public bool IsButtonUnAssign
        {
            get => _isButtonUnAssign;
            set => SetProperty(ref _isButtonUnAssign, value);
        }

        private bool _isRepMarried;
        public bool IsRepMarried
        {
            get => _isRepMarried;
            set => SetProperty(ref _isRepMarried, value);
        }

        private string _repIntroString;
        public string RepIntroString
        {
            get => _repIntroString;
            set => SetProperty(ref _repIntroString, value);
        }

        private bool _isCompleteVisible;
        public bool IsCompleteVisible
        {
            get => _isCompleteVisible;
            set => SetProperty(ref _isCompleteVisible, value);
        }

        private bool _isAddClientVisible;
        public bool IsAddClientVisible
        {
            get => _isAddClientVisible;
            set => SetProperty(ref _isAddClientVisible, value);
        }

        private bool _isRepIntroEnabled;
        public bool IsRepIntroEnabled
        {
            get => _isRepIntroEnabled;
            set => SetProperty(ref _isRepIntroEnabled, value);
        }


        private double _repIntroOpacity;
        public double RepIntroOpacity
        {
            get => _repIntroOpacity;
            set => SetProperty(ref _repIntroOpacity, value);
        }

        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }

        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        private double _pageHalfWidth;
        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set => SetProperty(ref _pageHalfWidth, value);
        }

        #endregion properties

        #region commands

        /// <summary>
        /// Only the floor-only role does anything here; other roles get a command that does nothing
        /// when run.
        /// </summary>
        public Command StartDriveCommand
        {
            get => new Command(async () =>
            {
                if (App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly)
                {
                    // Set before navigating so the drive page can read it once it loads.
                    App.AutoStartDrive = true;
                    await Shell.Current.GoToAsync("drivepage");
                }
            });
        }

        /// <summary>
        /// Each getter read builds a new Command instance, and the same holds for the other command
        /// properties below.
        /// </summary>
        public Command BackCommand
        {
            get => new Command((obj) =>
            {
                App.NavigateHomeTwoStep();
            });
        }
        public ICommand RefreshCommand { get; }

        public ICommand CommentCommand
        {
            get => new Command(async () => { await CommentActivity(); });
        }

        private async Task CommentActivity()
        {
            var currentLocation = App.SessionGetActiveLocation(false);
            // Compares the numbers directly, so a role id at or below the location's threshold
            // passes; for example, role 2 with threshold 3 may comment, and role 4 gets the toast.
            if (App.Session.RoleId <= currentLocation.MobileCommentRoleId)
            {
                await Shell.Current.GoToAsync("commentrep");
            }
            else
            {
                App.Toast("You do not have permission for this feature", AppConstants.TypeOfToast.Info);
            }
        }

        public ICommand ClientCommand
        {
            get => new Command(async () => { await AddClient(); });
        }

        private async Task AddClient()
        {
            await Shell.Current.GoToAsync("addclient");
        }

        public ICommand AssignCommand
        {
            get => new Command(async () => { await AssignActivity(); });
        }
        private async Task AssignActivity()
        {
            // The guard is needed because a bound button can still run the command while this flag
            // is false.
            if (IsAssignVisible)
            {
                await Shell.Current.GoToAsync("assignrep");
            }
        }

        public ICommand MgrIntroCommand
        {
            get => new Command(async () => { await MgrIntro(); });
        }
        private async Task MgrIntro()
        {
            await Shell.Current.GoToAsync("intromgr");

        }
        public ICommand RepIntroCommand
        {
            get => new Command(async () => { await RepIntroActivity(); });
        }
        private async Task RepIntroActivity()
        {
            //Shortcircuit the function if it shouldn't be used
            if (!IsRepIntroVisible || !IsRepIntroEnabled)
                return;
            // Until the rep is married (TurnToId > 0), this button opens the intro page instead of
            // completing an intro.
            if (!IsRepMarried)
            {
                // A floor-only user may only start an intro for their own person record.
                if (App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly && SelectedRep.Id != App.Session.PersonId)
                {
                    App.Toast("You do not have permission for this feature", AppConstants.TypeOfToast.Info);
                }
                else
                {
                    await Shell.Current.GoToAsync("introrep");
                }
                return;
            }
            // Completing an intro is a server call, so the user must confirm it first; choosing
            // CANCEL leaves everything as it was.
            if (!await Shell.Current.DisplayAlert("Confirm", "Are you sure you want to Complete Intro?", "OKAY", "CANCEL"))
                return;
            if (SelectedRep.TurnToId != null)
            {
                App.ShowHideBusy(true, "Processing...");
                // Passes an empty string, the active list's config id, the rep's turn target, the
                // rep id and the location's time offset; the page leaves only when the call
                // returns true.
                if (await _dataService.RepIntroComplete(string.Empty, App.SessionGetActiveList().UplistConfigId, SelectedRep.TurnToId.Value, SelectedRep.Id, App.SessionGetActiveLocation(false).TimeOffset))
                {
                    await LoadActivityPage();
                }
                // The busy overlay is hidden whether the call succeeded or not, but only when
                // TurnToId has a value.
                App.ShowHideBusy(false, "Processing...");
            }
        }

        public ICommand RepDriveCommand
        {
            get => new Command(async () => { await RepDriveActivity(); });
        }

        private async Task RepDriveActivity()
        {
            if (IsRepDriveVisible)
            {
                await Shell.Current.GoToAsync("drivecomplete");
            }
        }

        private static async Task LoadActivityPage()
        {
            // The "///" prefix makes this an absolute Shell route, which replaces the navigation
            // stack rather than pushing onto it.
            await Shell.Current.GoToAsync("///home");
        }

        #endregion commands

        #region Startup

        public Command InitDataCommand => new Command(async () => { await LoadListData(); });

        /// <summary>
        /// user -- AssignButtonText = Assign or UnAssign
        ///  rep --
        ///  {  If(RepIsMareid)
        ///         RepIntroString = "INTRO DONE";
        /// else("REP INTRO")}
        /// </summary>

        public ViewMoreViewModel()
        {
            App.AddPageLoadLog("ViewMoreView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            Title = "MORE";

            // Each instance makes its own repository.
            _dataService = new DataRepository();
            CurrentUser = new UserDetail();
            PageHalfWidth = ScreenWidth / 2;
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            // App.TempData must hold a RepListView before this page is built; every helper below
            // reads SelectedRep, so this assignment has to come first.
            SelectedRep = (RepListView)App.TempData;

            // Assign is shown only when assignment is enabled for this location and list, the
            // rep's FinanceLockType is 0 or 1, and the opportunity type is 1 or 2.
            IsAssignVisible = CheckIsAssignEnabled() && (IsNotAssigned() || IsAssigned()) && IsTrueOrSupportOpp();
            // IsAssignVisible already requires the lock type to be 0 or 1, so this gives 1 when
            // the button is visible and 0.3 when it is not.
            AssignOpacity = IsAssignVisible && (IsNotAssigned() || IsAssigned()) ? 1 : 0.3;

            // The label reads "UNASSIGN" only for a rep whose FinanceLockType is 1.
            IsButtonUnAssign = IsAssigned() && (SelectedRep.FinanceTurnToId != 0 || SelectedRep.FinanceTurnToId == null);
            AssignButtonText = IsButtonUnAssign ? "UNASSIGN" : "ASSIGN";

            //Rep Functionality
            IsRepIntroVisible = App.SessionGetActiveList().IsTurnActive && IsTrueOrSupportOpp();

            // A null TurnToId compares as false, so a rep with no turn target counts as unmarried.
            IsRepMarried = SelectedRep.TurnToId > 0;
            RepIntroString = IsRepMarried ? "INTRO DONE" : "REP INTRO";

            // A married rep is always enabled. An unmarried rep is enabled only when intro is
            // visible and the temporary collection holds at least one rep with TurnToId 0.
            IsRepIntroEnabled = (IsRepIntroVisible && IsThereARep()) || IsRepMarried;
            RepIntroOpacity = IsRepIntroEnabled ? 1 : 0.3;

            // Computed for every role, but the floor-only branch below overrides it to false.
            IsAddClientVisible = !IsRepMarried && IsTrueOrSupportOpp() && !IsAutoFinance();
            IsCompleteVisible = !IsRepMarried;

            if (App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly)
            {
                IsAddClientVisible = false;
                // A floor-only user sees the manager intro only on their own record, and only when
                // the rep's status leads to a manager-intro return option.
                IsMgrIntroVisible = IsMgrIntroPresent() && SelectedRep.Id == App.Session.PersonId;

                // Floor-only users always get the drive button at full opacity; for other roles
                // these keep their default values of false and 0.
                IsRepDriveVisible = true;
                RepDriveOpacity = 1;
            }
            else
            {
                IsMgrIntroVisible = !App.Session.IsManagerTurnOff && IsMgrIntroPresent();
            }

            UpdateCurrentUserDetails();
            App.ShowHideBusy(false, "Loading...");
        }

        /// <summary>
        /// Utility function to DRY up the code for determining the existance of assignment functionality
        /// </summary>
        /// <returns></returns>
        private bool CheckIsAssignEnabled()
        {
            // Assignment needs three things together: an advanced finance type above 0 at the
            // location, a list whose service type is not Finance, and a list with finance linking
            // on.
            if (App.SessionGetActiveLocation(false).AdvFinTypeId > 0 && !IsAutoFinance() && App.SessionGetActiveList().IsFinanceLink)
            {
                // Roles numerically below floor-only are always allowed; a floor-only role or
                // higher depends on the session's IsAssignButtonEnabled flag.
                if (App.Session.RoleId < (int)AppConstants.UserRoles.FloorOnly)
                {
                    return true;
                }
                return App.Session.IsAssignButtonEnabled;
            }
            return false;
        }

        /// <summary>  
        /// Check if uplist service is Auto Finance  
        /// </summary>  
        /// <returns></returns>  
        private static bool IsAutoFinance()
        {
            return App.SessionGetActiveList().ServiceTypeId == (int)Defaults.ServiceType.Finance;
        }

        //Stub
        private async Task LoadListData()
        {
            await Task.Delay(1);
        }

        //Util function used to check for the existance of REPS in front of the manager
        private static bool IsThereARep()
        {
            // Returns false when the temporary collection is missing or of another type.
            if (App.TempDataCollection is ObservableRangeCollection<RepListView> list)
                return list.Count(x => x.TurnToId == 0) > 0;
            return false;
        }

        /// <summary>
        /// Follows the rep's status through the tree. The status is mapped, the remove option with
        /// that status gives a return status, and the result is true when any return option flagged
        /// IsMgrIntro has that return status.
        /// </summary>
        private bool IsMgrIntroPresent()
        {
            var returnStatuses = App.SessionGetActiveList().Tree.ReturnOptions.Where(i => i.IsMgrIntro).ToList();

            int statusId = GetSelectedRepStatusId();

            // When no remove option matches, FirstOrDefault yields 0, so the result is true only
            // if a manager-intro return option has status 0.
            int returnStatusId = App.SessionGetActiveList().Tree.RemoveOptions.Where(i => i.StatusId == statusId).Select(i => i.ReturnStatusId).FirstOrDefault();

            return returnStatuses.Where(i => i.StatusId == returnStatusId).Count() > 0;
        }

        /// <summary>
        /// Status 43 becomes 12 and 44 becomes 13; any other id passes through unchanged.
        /// </summary>
        private int GetSelectedRepStatusId()
        {
            //Map ESCALATED and MISSING to ESCALATED and MISSING STATUS VALUES
            switch (SelectedRep.StatusId)
            {
                case 43:
                    return 12;
                case 44:
                    return 13;
                default:
                    return SelectedRep.StatusId;
            }
        }

        private bool IsTrueOrSupportOpp()
        {
            return SelectedRep.OpportunityTypeId == 1 || SelectedRep.OpportunityTypeId == 2;
        }

        private bool IsNotAssigned()
        {
            return SelectedRep.FinanceLockType == 0;
        }

        private bool IsAssigned()
        {
            return SelectedRep.FinanceLockType == 1;
        }

        private void UpdateCurrentUserDetails()
        {
            // Takes the reps of the first session location whose id matches the active location,
            // then the rep whose PersonId equals the selected rep's Id.
            var person = App.Session.Locations
                        .Where(i => i.LocationId == App.SessionGetActiveLocation(false).LocationId)
                        .Select(i => i.Reps)
                        .FirstOrDefault()
                        .FirstOrDefault(i => i.PersonId == SelectedRep.Id);

            // A rep missing from the session's reps has no card to show.
            if (person == null) return;

            // This writes the location name into the card object found in the session, not into a
            // copy.
            person.UserCard.LocationName = App.SessionGetActiveLocation(false).Name;

            CurrentUser = person.UserCard;
        }

        #endregion Startup
    }
}
