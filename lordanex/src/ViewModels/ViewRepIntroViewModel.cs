/*
 * Drives a confirmation screen for introducing one rep to another. The constructor takes the rep
 * being introduced from App.TempData, sizes the page from the screen dimensions and loads that
 * rep's user card from the session. InitDataCommand then filters the shared App.TempDataCollection
 * down to eligible reps and copies them into FirstDataCollection, which also feeds the search bar.
 * Choosing a row rewrites the question text, and the OK command sends the intro through the data
 * service before going to the home route.
 */
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class ViewRepIntroViewModel : BaseViewModel
    {
        IDataService _dataService;
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get { return _selectedRep; }
            set { SetProperty(ref _selectedRep, value); }
        }

        UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get { return _currentUser; }
            set { SetProperty(ref _currentUser, value); }
        }

        RepListView _selectedRow;
        public RepListView SelectedRow
        {
            get { return _selectedRow; }
            set
            {
                SetProperty(ref _selectedRow, value);
                // The question uses both reps' names, so a source rep A and a chosen row B give
                // "Rep Intro A with B?". SelectedRep and the new row must both be non-null here.
                RepIntroQuestion = "Rep Intro " + SelectedRep.FriendlyName + " with " + _selectedRow.FriendlyName + "?";
            }
        }
        double _pageHeightRequest;
        public double PageHeightRequest
        {
            get { return _pageHeightRequest; }
            set { SetProperty(ref _pageHeightRequest, value); }
        }
        double _pageWidthRequest;
        public double PageWidthRequest
        {
            get { return _pageWidthRequest; }
            set { SetProperty(ref _pageWidthRequest, value); }
        }
        double _pageHalfWidth;
        public double PageHalfWidth
        {
            get { return _pageHalfWidth; }
            set { SetProperty(ref _pageHalfWidth, value); }
        }

        string _originalRepIntroQuestion;
        public string OriginalRepIntroQuestion
        {
            get { return _originalRepIntroQuestion; }
            set { SetProperty(ref _originalRepIntroQuestion, value); }
        }
        string _repIntroQuestion;
        public string RepIntroQuestion
        {
            get { return _repIntroQuestion; }
            set { SetProperty(ref _repIntroQuestion, value); }
        }

        public ICommand CancelButton { get; }
        public ICommand RefreshCommand { get; }
        /// <summary>
        /// Each read of this property builds a new Command, and because CommandOkButton is async
        /// void, its caller cannot await it.
        /// </summary>
        public ICommand OkButtonCommand => new Command<RepListView>(CommandOkButton);
        async void CommandOkButton(RepListView targetRep)
        {
            if (targetRep != null)
            {
                App.ShowHideBusy(true, "Processing...");
                // The tapped row is passed as the target id, while SelectedRep supplies the source
                // id, name and list history id. The busy overlay is hidden only after navigation
                // home has finished.
                await _dataService.RepIntro(string.Empty, App.SessionGetActiveList().UplistConfigId, targetRep.Id, SelectedRep.Id, SelectedRep.FriendlyName, App.SessionGetActiveLocation(false).TimeOffset, SelectedRep.ListHistoryId);
                await LoadActivityPage();
                App.ShowHideBusy(false, "Processing...");
            }
        }
        public Command BackCommand => new Command((obj) =>
        {
            // Shell navigation is posted to the main thread because the command may be invoked off
            // it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Manual Click Back Arrow (Shell Ending Animation)
                await Shell.Current.GoToAsync("..");
            });
        });
        public ViewRepIntroViewModel()
        {
            App.AddPageLoadLog("ViewRepIntro Page Loaded");
            App.ShowHideBusy(true, "Loading...");

            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            PageHalfWidth = ScreenWidth / 2;

            Title = "REP INTRO";

            _dataService = new DataRepository();
            FirstDataCollection = new ObservableRangeCollection<RepListView>();

            RepIntroQuestion = "Confirm Rep Intro";

            RefreshCommand = new Command(ExecuteRefreshCommand);
            CancelButton = new Command(CancelButtonClicked);
            // The previous page must store a RepListView in App.TempData before navigating here,
            // since any other non-null type makes this cast throw.
            SelectedRep = (RepListView)App.TempData;
            // Must run after SelectedRep is assigned, because the lookup matches on
            // SelectedRep.Id.
            UpdateCurrentUserDetails();

            App.ShowHideBusy(false, string.Empty);
        }
        public Command InitDataCommand => new Command(async () =>
        {
            await LoadListData();
        });
        async Task LoadListData()
        {
            // Expects an ObservableRangeCollection<RepListView>. ToList takes a separate list, so
            // later changes to the shared collection do not reach this screen.
            var allRepLists = (App.TempDataCollection as ObservableRangeCollection<RepListView>).ToList();
            await InitAvailRepIntroRepList(allRepLists);
        }

        async Task InitAvailRepIntroRepList(List<RepListView> rawAvailableIntroReps)
        {
            FirstDataCollection.Clear();
            if (rawAvailableIntroReps != null)
            {
                // Keeps only reps whose status is HB_OnOpportunity and whose LeapFrogTypeId and
                // TurnToId are both 0. Task.FromResult wraps a list that is already built, so this
                // await completes synchronously.
                foreach (var rawList in await Task.FromResult(rawAvailableIntroReps.Where(i => (i.StatusId == Defaults.Status.HB_OnOpportunity) && (i.LeapFrogTypeId == 0) && (i.TurnToId == 0)).ToList()))
                {
                    FirstDataCollection.Add(AddRepListToRepListView(rawList));
                }
            }
            // Search Bar
            UpdateSearchBarData(FirstDataCollection, "repintro", "REP INTRO".ToLower());
        }
        /// <summary>
        /// Builds a fresh row with only the id, name and avatar fields copied. Row numbers are
        /// turned off, while avatar and selection are turned on, and the avatar link is derived
        /// from Id and AvatarIndex.
        /// </summary>
        static RepListView AddRepListToRepListView(RepListView dto)
        {
            return new RepListView
            {
                Id = dto.Id,
                FriendlyName = dto.FriendlyName,
                IsRowNum = false,
                IsAvatarEnabled = true,
                AvatarLink = dto.Id.ToAvatarLink(dto.AvatarIndex),
                AvatarIndex = dto.AvatarIndex,
                IsSelection = true
            };
        }
        void UpdateCurrentUserDetails()
        {
            // Throws when the active location is missing from the session; a SelectedRep that is
            // not among its reps has no card to show.
            UserDetail userCard = App.Session.Locations.Where(i => i.LocationId == App.SessionGetActiveLocation(false).LocationId).Select(i => i.Reps).FirstOrDefault().FirstOrDefault(i => i.PersonId == SelectedRep.Id)?.UserCard;
            // When no card is found, CurrentUser keeps its previous value.
            if (userCard == null) return;
            userCard.LocationName = App.SessionGetActiveLocation(false).Name;
            CurrentUser = userCard;
        }

        void UpdateSearchBarData(ObservableRangeCollection<RepListView> DataCollection, string activeListViewName, string displayName)
        {
            if (App.Session != null)
            {
                // Flags whether the logged-in user is among the listed reps, and the same flag
                // goes to both search bar objects.
                var isCurrentUserPresent = DataCollection.Where(i => i.Id == App.Session.UserDetails.Id).Count() > 0;
                PerformSearchDatas = new PerformSearchData { OriginalRepListDatas = DataCollection.ToList() };
                SearchBarData = new SearchBarView { TagName = activeListViewName, DisplayName = displayName, AvailableCount = DataCollection.Count(), IsCurrentUserPresent = isCurrentUserPresent, CurrentUserAvatarType = App.Session.UserDetails.AvatarType };
                SearchBarInfoData = new SearchBarInfo { FriendlyName = App.Session.UserDetails.FriendlyName, IsCurrentUserPresent = isCurrentUserPresent };
                UserDetailData = App.Session.UserDetails;
            }
            else { App.Alert("Data Error:036", "Please contact Lordanex", "CLOSE"); }
        }
        void ExecuteRefreshCommand()
        {
            IsBusy = true;

            if (IsRefreshing)
                return;

            IsRefreshing = true;
            FirstDataCollection.Clear();
            // Execute starts the async load without awaiting it. The load has no pending awaits,
            // so the list is already filled when this call returns.
            InitDataCommand.Execute(null);
            IsRefreshing = false;
            IsBusy = false;
        }
        static async Task LoadActivityPage()
        {
            // The "///" prefix makes this an absolute route to home rather than a push onto the
            // current stack.
            await Shell.Current.GoToAsync("///home");
        }
        async void CancelButtonClicked()
        {
            // ".." pops one page, which is the same navigation BackCommand performs.
            await Shell.Current.GoToAsync("..");
        }
    }
}
