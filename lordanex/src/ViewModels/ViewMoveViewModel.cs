/*
 * Runs a two-step screen for moving one rep above or below another in the active list. The
 * constructor takes the rep to move from App.TempData and dims the "above" or "below" option when
 * that rep is first or last. MoveButtonClicked records the direction and builds the candidate list
 * from App.TempDataCollection. Tapping a candidate through OkButtonCommand sends a ListMoveDto to
 * ListMoveAbove or ListMoveBelow and returns home on success. MoveButtonClicked must run before
 * OkButtonCommand: until then MoveAboveBelow is 0, so the move would go "above", and no candidate
 * list has been built.
 */
using System;
using System.Linq;
using System.Windows.Input;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using lordanex.Views;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class ViewMoveViewModel : BaseViewModel
    {
        private IDataService _dataService;

        /// <summary>
        /// App.TempData must hold the RepListView being moved when this is constructed, because the
        /// cast and the IsFirst/IsLast reads below depend on it.
        /// </summary>
        public ViewMoveViewModel()
        {
            App.ShowHideBusy(true, "Loading...");
            App.AddPageLoadLog("ViewMoveView Page Loaded");

            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            PageHalfWidth = ScreenWidth / 2;

            Title = "MOVE";
            _dataService = new DataRepository();


            MoveButtonCommand = new Command<string>(MoveButtonClicked);
            CancelButton = new Command(CancelButtonClicked);


            SelectedRep = (RepListView)App.TempData;
            // An opacity of 0.3 only shows the option as unavailable; the matching guards in
            // MoveButtonClicked are what actually ignore "above" for the first rep and "below" for
            // the last.
            MoveAboveOpacity = SelectedRep.IsFirst ? 0.3 : 1;
            MoveBelowOpacity = SelectedRep.IsLast ? 0.3 : 1;

            UpdateCurrentUserDetails();
            App.ShowHideBusy(false, string.Empty);
        }
                
        public ObservableRangeCollection<RepListView> FirstDataCollection
        {
            get => _firstDataCollection;
            set => SetProperty(ref _firstDataCollection, value);
        }

        /// <summary>
        /// The row picked from the candidate list; its FriendlyName is read, so the value assigned
        /// must not be null.
        /// </summary>
        public RepListView SelectedRow
        {
            get => _selectedRow;
            set
            {
                SetProperty(ref _selectedRow, value);
                // MoveDirection "0" means above and any other value means below: with SelectedRep
                // "Ann" and row "Ben" and direction "0", this gives "Move Ann above Ben?".
                MoveQuestion = MoveDirection == 0.ToString()
                    ? "Move " + SelectedRep.FriendlyName + " above " + _selectedRow.FriendlyName + "?"
                    : "Move " + SelectedRep.FriendlyName + " below " + _selectedRow.FriendlyName + "?";
            }
        }

        public string MoveDirection
        {
            get => _moveDirection;
            set => SetProperty(ref _moveDirection, value);
        }

        public bool IsMoveOptionVisible
        {
            get => _isMoveOptionVisible;
            set => SetProperty(ref _isMoveOptionVisible, value);
        }

        public bool IsRepOptionVisible
        {
            get => _isRepOptionVisible;
            set => SetProperty(ref _isRepOptionVisible, value);
        }

        /// <summary>
        /// Holds the "above who?" / "below who?" prompt, because selecting a row overwrites
        /// MoveQuestion with the confirmation text.
        /// </summary>
        public string OriginalMoveQuestion
        {
            get => _originalMoveQuestion;
            set => SetProperty(ref _originalMoveQuestion, value);
        }

        public string MoveQuestion
        {
            get => _moveQuestion;
            set => SetProperty(ref _moveQuestion, value);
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
        /// 0 for above and 1 for below; set in MoveButtonClicked and used by
        /// PerformMoveAboveOrBelow to choose the service call.
        /// </summary>
        public int MoveAboveBelow
        {
            get => _moveAboveBelow;
            set => SetProperty(ref _moveAboveBelow, value);
        }

        /// <summary>
        /// True when any rep in the full list has a LeapFrogTypeId above zero; it is passed on in
        /// the ListMoveDto.
        /// </summary>
        public bool IsLeapFrogPresent
        {
            get => _isLeapFrogPresent;
            set => SetProperty(ref _isLeapFrogPresent, value);
        }

        public double MoveAboveOpacity
        {
            get => _moveAboveOpacity;
            set => SetProperty(ref _moveAboveOpacity, value);
        }

        public double MoveBelowOpacity
        {
            get => _moveBelowOpacity;
            set => SetProperty(ref _moveBelowOpacity, value);
        }

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }

        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        public double PageHalfWidth
        {
            get => _pageHalfWidth;
            set => SetProperty(ref _pageHalfWidth, value);
        }

        public ICommand RefreshCommand { get; }

        public ICommand MoveButtonCommand { get; }

        public ICommand CancelButton { get; }

        /// <summary>
        /// Each read of this property creates a new Command around CommandOkButton.
        /// </summary>
        public ICommand OkButtonCommand => new Command<RepListView>(CommandOkButton);

        /// <summary>
        /// async void because it is a command handler; a null target does nothing.
        /// </summary>
        private async void CommandOkButton(RepListView targetRep)
        {
            if (targetRep != null)
            {
                var dto = CreateListMoveDto(targetRep);

                await PerformMoveAboveOrBelow(dto);
            }
        }

        public Command BackCommand => new Command(obj =>
        {
            App.NavigateHomeTwoStep();
        });

        /// <summary>
        /// aboveBelow arrives as the string "0" (above) or "1" (below). MoveDirection is set before
        /// the guards, so it changes even when the click is ignored.
        /// </summary>
        private void MoveButtonClicked(string aboveBelow)
        {
            MoveDirection = aboveBelow;
            // Moving the first rep above, or the last rep below, leaves the screen as it is.
            if (SelectedRep.IsFirst && aboveBelow == 0.ToString()) return;
            if (SelectedRep.IsLast && aboveBelow == 1.ToString()) return;

            IsMoveOptionVisible = false;
            IsRepOptionVisible = true;
            MoveQuestion = aboveBelow == 0.ToString()
                ? "Move " + SelectedRep.FriendlyName + " above who?"
                : "Move " + SelectedRep.FriendlyName + " below who?";
            OriginalMoveQuestion = MoveQuestion;
            // Any string other than "0" maps to 1, which means below.
            MoveAboveBelow = aboveBelow == 0.ToString() ? 0 : 1;
            GetMoveAboveBelowCollectionData(aboveBelow);
        }

        private void CancelButtonClicked()
        {
            IsMoveOptionVisible = true;
            IsRepOptionVisible = false;
        }

        /// <summary>
        /// Both appearing hooks only await a 1 ms delay and change no state.
        /// </summary>
        public Command OnAppearing => new Command(async () => { await System.Threading.Tasks.Task.Delay(1); });

        public Command OnDisappearing => new Command(async () => { await System.Threading.Tasks.Task.Delay(1); });

        /// <summary>
        /// Finds the reps of the session location whose LocationId matches the active location,
        /// then the rep whose PersonId equals SelectedRep.Id, and shows that rep's UserCard.
        /// </summary>
        private void UpdateCurrentUserDetails()
        {
            var currentLocation = App.Session.Locations.Where(i => i.LocationId == App.SessionGetActiveLocation().LocationId).Select(i => i.Reps).FirstOrDefault();
            var currentUser = currentLocation.Where(i => i.PersonId == SelectedRep.Id).FirstOrDefault()?.UserCard;
            // A rep missing from the location's reps has no card to show.
            if (currentUser == null) return;
            // The card is stamped with the active location's name before it is exposed for
            // binding.
            currentUser.LocationName = App.SessionGetActiveLocation().Name;
            CurrentUser = currentUser;
        }

        /// <summary>
        /// Candidates are the reps before the moving rep for "above", or after it for "below", and
        /// only those with HoldPosition -1. For example, in [A,B,C,D,E] with C selected, index is
        /// 2: "above" takes A,B and "below" skips three to give D,E. If the rep is not found, index
        /// is -1, so "above" gives nothing and "below" gives the whole list.
        /// </summary>
        private void GetMoveAboveBelowCollectionData(string aboveBelow)
        {
            var tempCollection = App.TempDataCollection as ObservableRangeCollection<RepListView>;
            var collection = tempCollection.ToList();
            IsLeapFrogPresent = collection.Where(i => i.LeapFrogTypeId > 0).Count() > 0;
            var index = collection.FindIndex(i => i.Id == SelectedRep.Id);
            var TempViewCollection = aboveBelow == 0.ToString()
                ? collection.Take(index).Where(i => i.HoldPosition == -1).ToList()
                : collection.Skip(index + 1).Where(i => i.HoldPosition == -1)
                    .ToList();

            // Each candidate is flagged for selection before the list is handed to the view.
            foreach (var item in TempViewCollection)
                item.IsSelection = true;
            

            FirstDataCollection = new ObservableRangeCollection<RepListView>(TempViewCollection);
        }

        /// <summary>
        /// Both branches differ only in the service call. True navigates to the absolute "///home"
        /// route, and false shows a six-second warning toast at the top and leaves the user on this
        /// screen.
        /// </summary>
        private async System.Threading.Tasks.Task PerformMoveAboveOrBelow(ListMoveDto listMoveDto)
        {
            App.ShowHideBusy(true, "Processing...");
            if (MoveAboveBelow == 0)
            {
                var moved = await _dataService.ListMoveAbove(listMoveDto, App.SessionGetActiveList().UplistConfigId);
                if (moved)
                {
                    await Shell.Current.GoToAsync("///home");
                }
                else
                {
                    App.Toast("Problem with move", AppConstants.TypeOfToast.Warning, "top", 6);
                }

            }
            else
            {
                var moved = await _dataService.ListMoveBelow(listMoveDto, App.SessionGetActiveList().UplistConfigId);
                if (moved)
                {
                    await Shell.Current.GoToAsync("///home");
                }
                else
                {
                    App.Toast("Problem with move", AppConstants.TypeOfToast.Warning, "top", 6);
                }

            }
            // The busy indicator is hidden after either outcome.
            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// Identifies the move by the two rep ids. MovedBy comes from the session user and
        /// TimeOffset from the active location.
        /// </summary>
        private ListMoveDto CreateListMoveDto(RepListView targetRep)
        {
            return new ListMoveDto
            {
                IsLeapFrogPresent = IsLeapFrogPresent,
                MovedBy = App.Session.UserDetails.FriendlyName,
                MovingRepId = SelectedRep.Id,
                TargetRepId = targetRep.Id,
                TimeOffset = App.SessionGetActiveLocation().TimeOffset
            };
        }

        private ObservableRangeCollection<RepListView> _firstDataCollection;
        private RepListView _selectedRow;
        private string _moveDirection;
        private bool _isMoveOptionVisible = true;
        private bool _isRepOptionVisible;
        private string _originalMoveQuestion;
        private string _moveQuestion;
        private RepListView _selectedRep;
        private UserDetail _currentUser;
        private int _moveAboveBelow;
        private bool _isLeapFrogPresent;
        private double _moveAboveOpacity;
        private double _moveBelowOpacity;

        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private double _pageHalfWidth;
    }
}
