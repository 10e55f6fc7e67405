/*
 * Edits the guest first name, last name and comment on the row handed over in App.TempData, then
 * saves them. The constructor copies the row's values into the three fields and hides the name
 * fields when the row's ActivePage is "position", moving the comment via CommentTranslationY. Each
 * field setter re-raises IsSaveEnabled. SaveCommand trims the fields, posts them through
 * CommentSave and navigates to the home route.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using lordanex.Views;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class ViewCommentViewModel : BaseViewModel
    {
        private IDataService _dataService;
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        private UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get { return _currentUser; }
            set { SetProperty(ref _currentUser, value); }
        }

        private string _guestFirstName = string.Empty;
        public string GuestFirstName
        {
            get { return _guestFirstName; }
            // IsSaveEnabled is computed from all three fields and has no setter, so each field's
            // setter raises its change notice.
            set { SetProperty(ref _guestFirstName, value, onChanged: () => OnPropertyChanged(nameof(IsSaveEnabled))); }
        }

        private string _guestLastName = string.Empty;
        public string GuestLastName
        {
            get { return _guestLastName; }
            set { SetProperty(ref _guestLastName, value, onChanged: () => OnPropertyChanged(nameof(IsSaveEnabled))); }
        }

        private string _guestComment = string.Empty;
        public string GuestComment
        {
            get { return _guestComment; }
            set { SetProperty(ref _guestComment, value, onChanged: () => OnPropertyChanged(nameof(IsSaveEnabled))); }
        }

        private RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get { return _selectedRep; }
            set { SetProperty(ref _selectedRep, value); }
        }

        /// <summary>
        /// True when any field is non-empty. Only IsNullOrEmpty is checked, so whitespace alone,
        /// such as "  ", enables Save.
        /// </summary>
        public bool IsSaveEnabled => (!string.IsNullOrEmpty(_guestFirstName) || !string.IsNullOrEmpty(_guestLastName) ||
                                     !string.IsNullOrEmpty(_guestComment));

        private int _commentTranslationY;
        public int CommentTranslationY
        {
            get { return _commentTranslationY; }
            set { SetProperty(ref _commentTranslationY, value); }
        }

        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get { return _pageHeightRequest; }
            set { SetProperty(ref _pageHeightRequest, value); }
        }

        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get { return _pageWidthRequest; }
            set { SetProperty(ref _pageWidthRequest, value); }
        }

        private double _pageHalfWidth;
        public double PageHalfWidth
        {
            get { return _pageHalfWidth; }
            set { SetProperty(ref _pageHalfWidth, value); }
        }

        public ICommand CancelButton { get; }

        private string _activePage;

        public ICommand RefreshCommand { get; }

        public Command SaveCommand => new Command(async () => await SaveComments());

        public Command ClearCommentsCommand => new Command(ClearComments);

        public override string ActivePage
        {
            get { return _activePage; }
            set { SetProperty(ref _activePage, value); }
        }

        public Command BackCommand => new Command(obj =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("..");
            });
        });

        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }

        private string _saveButtonLabel;
        public string SaveButtonLabel
        {
            get { return _saveButtonLabel; }
            set { SetProperty(ref _saveButtonLabel, value); }
        }

        public ViewCommentViewModel()
        {
            App.AddPageLoadLog("ViewCommentView Page Loaded");


            App.ShowHideBusy(true, "Loading...");
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            // Half of ScreenWidth, for example 360 gives 180.
            PageHalfWidth = ScreenWidth / 2;
            Title = "COMMENT";
            
            _dataService = new DataRepository();
            
            CurrentUser = new UserDetail();
            SelectedRep = new RepListView();
            SaveButtonLabel = "COMMENT";
            CancelButton = new Command(CancelButtonClicked);

            // Replaces the placeholder set above and must come before the lines that read it. The
            // ?? string.Empty keeps the fields non-null for IsSaveEnabled.
            SelectedRep = (RepListView)App.TempData;

            GuestFirstName = SelectedRep.GuestFirstName ?? string.Empty;
            GuestLastName = SelectedRep.GuestLastName ?? string.Empty;
            GuestComment = SelectedRep.GuestComment ?? string.Empty;

            ActivePage = SelectedRep.ActivePage.ToString();
            SetFirstAndLastNameVisibility();

            // Uses the visibility just computed: with the name fields hidden the comment moves up
            // 25, otherwise down 5.
            CommentTranslationY = IsVisible ? 5 : -25;

            UpdateCurrentUserDetails();
            App.ShowHideBusy(false, string.Empty);
        }

        private void SetFirstAndLastNameVisibility()
        {
            // Only the exact lowercase text "position", from the row's ActivePage via ToString,
            // hides the name fields.
            if (ActivePage == "position")
            {
                IsVisible = false;
            }
            else
            {
                IsVisible = true;
            }
        }

        private void UpdateCurrentUserDetails()
        {
            var userCard = App.Session.Locations
                .Where(i => i.LocationId == App.SessionGetActiveLocation().LocationId).Select(i => i.Reps)
                .FirstOrDefault().Where(i => i.PersonId == SelectedRep.Id).FirstOrDefault()?.UserCard;
            // A rep missing from the session's reps has no card to show.
            if (userCard == null) return;
            userCard.LocationName = App.SessionGetActiveLocation().Name;
            CurrentUser = userCard;
        }

        public Command InitDataCommand => new Command(async () => await LoadListData());

        private async Task LoadListData()
        {
            await Task.Delay(1);
        }

        /// <summary>
        /// The setters re-evaluate IsSaveEnabled, which becomes false; the button is also
        /// relabelled "SAVE".
        /// </summary>
        private void ClearComments()
        {
            GuestFirstName = string.Empty;
            GuestLastName = string.Empty;
            GuestComment = string.Empty;
            SaveButtonLabel = ("SAVE");
        }
       
        /// <summary>
        /// Builds the CommentDto from the selected row, the session, the active location's
        /// TimeOffset and the trimmed fields. It saves to the session's CurrentListId, then
        /// navigates home before hiding the busy overlay.
        /// </summary>
        private async Task SaveComments()
        {
            App.ShowHideBusy(true, "Processing...");

            var userLocation = App.SessionGetActiveLocation();
            var commentDto = new CommentDto
            {
                UserId = SelectedRep.Id,          
                StatusId = SelectedRep.StatusId,
                FriendlyName = SelectedRep.FriendlyName,
                GuestComment = _guestComment.TrimIfNotNull(),
                GuestFirstName = _guestFirstName.TrimIfNotNull(),
                GuestLastName = _guestLastName.TrimIfNotNull(),
                LocationId = App.Session.CurrentLocationId,
                TimeOffset = userLocation.TimeOffset,
                UpdatedBy = App.Session.FriendlyName,
                UpdatedById = App.Session.PersonId,
                ListHistoryId = SelectedRep.ListHistoryId,
                MobileNumber = SelectedRep.MobileNumber
            };

            await _dataService.CommentSave(commentDto, App.Session.CurrentListId, SelectedRep.Id);

            await Shell.Current.GoToAsync("///home");

            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// Pops one page without saving, so unsaved edits are dropped.
        /// </summary>
        private async void CancelButtonClicked()
        {
            await Shell.Current.GoToAsync("..");
        }
    }
}
