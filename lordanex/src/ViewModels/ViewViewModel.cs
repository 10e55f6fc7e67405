using System;
using System.Linq;
using System.Threading.Tasks;
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    /// <summary>
    /// Backs the LIST page: the Position, Activity and Queue collections of the active list, the
    /// search bar of the selected tab, the rotation clock and the row commands that hand a rep
    /// to the move service or to the comment, move and more pages. The lists load when the page
    /// appears and again when the move service reports a change ("RefreshViewView").
    /// </summary>
    public class ViewViewModel : BaseViewModel
    {
        IDataService _dataService;

        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }
        public ObservableRangeCollection<RepListView> SecondDataCollection { get; set; }
        public ObservableRangeCollection<RepListView> ThirdDataCollection { get; set; }

        /// <summary>
        /// The rep whose row was swiped last; 0 when none.
        /// </summary>
        public int SelectedPerson { get; set; }

        int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { SetProperty(ref _selectedTabIndex, value); }
        }

        string _searchText = string.Empty;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                SetProperty(ref _searchText, value);
                // Until UpdateSearchBarData has run with a signed-in user, typing only stores the
                // text. After that every change runs the search again.
                if (PerformSearchDatas != null)
                {
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        string _rotationClock;
        public string RotationClock
        {
            get { return _rotationClock; }
            set { SetProperty(ref _rotationClock, value); }
        }

        Task _loading = Task.CompletedTask;
        /// <summary>
        /// The load task is kept so that FindAndSelectRepsListAsync can wait for it. The command
        /// itself does not await it.
        /// </summary>
        public Command OnAppearing => new Command(() => _loading = LoadDataAsync());
        public Command RefreshCommand => new Command(async () =>
        {
            await LoadDataAsync();
            IsRefreshing = false;
        });

        public Command OpportunityCommand => new Command<RepListView>(async rep => await MoveService.DispatchPositionList(_dataService, rep, "Opportunity"));
        public Command CompleteCommand => new Command<RepListView>(async rep => await MoveService.DispatchActivityList(_dataService, rep, "Complete"));
        /// <summary>
        /// The comment, move and more pages always get the Position collection, whichever tab the
        /// rep was on.
        /// </summary>
        public Command PositionCommentCommand => new Command<RepListView>(rep => OpenRepPage(rep, "commentrep", FirstDataCollection));
        public Command MoveCommand => new Command<RepListView>(rep => OpenRepPage(rep, "moverep", FirstDataCollection));
        public Command MoreCommand => new Command<RepListView>(rep => OpenRepPage(rep, "more", FirstDataCollection));

        public ViewViewModel()
        {
            App.AddPageLoadLog("View Page Loaded");
            _dataService = new DataRepository();
            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            SecondDataCollection = new ObservableRangeCollection<RepListView>();
            ThirdDataCollection = new ObservableRangeCollection<RepListView>();
            Title = App.SessionGetActiveList()?.ListName?.ToUpper();

            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", async (message) =>
            {
                if (message.InterfaceTask == "LoadAddRepPage")
                {
                    // Hands over the current number of Position rows.
                    await MoveService.DispatchAddButton(_dataService, "AddRep", FirstDataCollection.Count);
                }

                if (message.InterfaceTask == "RefreshViewView")
                {
                    await LoadDataAsync();
                }

                if (message.InterfaceTask == "SwipeStarted")
                {
                    // The clock shows only for ShowPRClock, on the position tab, and when the top
                    // rep has a time.
                    IsRotationClockShown = message.Message == "ShowPRClock" && !string.IsNullOrEmpty(RotationClock) && ActivePage == "position";
                }
            });
        }

        void OpenRepPage(RepListView rep, string route, ObservableRangeCollection<RepListView> collection)
        {
            App.TempData = rep;
            App.TempDataCollection = collection;
            // Navigation is queued on the main thread, since the commands can fire from elsewhere.
            Device.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync(route));
        }

        /// <summary>
        /// Loads the position and activity lists and the queue of the active list; the rotation
        /// clock is the top rep's.
        /// </summary>
        async Task LoadDataAsync()
        {
            var location = App.SessionGetActiveLocation();
            var list = App.SessionGetActiveList();
            // Without an active location or list nothing reloads, and the collections keep their
            // previous rows.
            if (location == null || list == null)
            {
                return;
            }

            var lists = await _dataService.Lists(list.UplistConfigId, App.ServerAvatarIndex, location.TimeOffset);
            var queue = await _dataService.Queue(location.LocationId, list.UplistConfigId, App.Session.RoleId, 0);

            // A null response clears the collection, because Fill treats null as no rows.
            Fill(FirstDataCollection, lists?.UpList);
            Fill(SecondDataCollection, lists?.ActivityList);
            Fill(ThirdDataCollection, queue);
            // An empty Position list gives a null clock, which also hides it.
            RotationClock = FirstDataCollection.FirstOrDefault()?.PowerRotationTime;
            IsRotationClockShown = ActivePage == "position" && !string.IsNullOrEmpty(RotationClock);
            // The search data holds a copy of the old rows, so it is rebuilt after every load.
            UpdateSearchBarData(SelectedTabIndex);
        }

        static void Fill<T>(ObservableRangeCollection<RepListView> collection, System.Collections.Generic.IEnumerable<T> rows) where T : RepListView
        {
            collection.Clear();
            foreach (var row in rows ?? Enumerable.Empty<T>())
            {
                // Rows are changed in place: the avatar link is set before each row is shown.
                row.AvatarLink = row.Id.ToAvatarLink(row.AvatarIndex);
                collection.Add(row);
            }
        }

        /// <summary>
        /// Points the search bar at the tab's collection: 0 position, 1 activity, 2 queue.
        /// </summary>
        public void UpdateSearchBarData(int index)
        {
            // Any index other than 0 or 1 falls to the queue.
            var collection = index == 0 ? FirstDataCollection : index == 1 ? SecondDataCollection : ThirdDataCollection;
            var name = index == 0 ? "position" : index == 1 ? "activity" : "queue";
            // Without user details the search bar keeps what it had before.
            if (App.Session?.UserDetails == null)
            {
                return;
            }

            var isCurrentUserPresent = collection.Any(i => i.Id == App.Session.PersonId);
            // The copy is taken now. Rows loaded later are missing from it until this runs again.
            PerformSearchDatas = new PerformSearchData { OriginalRepListDatas = collection.ToList(), CurrentReplListData = collection, OriginalIsRotationClockShown = IsRotationClockShown };
            SearchBarData = new SearchBarView { TagName = name, DisplayName = name, AvailableCount = collection.Count, IsCurrentUserPresent = isCurrentUserPresent, CurrentUserAvatarType = App.Session.UserDetails.AvatarType };
            SearchBarInfoData = new SearchBarInfo { FriendlyName = App.Session.UserDetails.FriendlyName, IsCurrentUserPresent = isCurrentUserPresent };
            UserDetailData = App.Session.UserDetails;
        }

        /// <summary>
        /// Brings the swiped rep's tab to the front after the lists were loaded.
        /// </summary>
        public async Task FindAndSelectRepsListAsync()
        {
            // Before the page has first appeared this is already complete, so whatever is loaded
            // at that moment gets checked.
            await _loading;
            if (SelectedPerson == 0)
            {
                return;
            }

            // The first collection holding the rep wins. A rep found in none of them sends
            // nothing.
            var tab = FirstDataCollection.Any(i => i.Id == SelectedPerson) ? "First"
                : SecondDataCollection.Any(i => i.Id == SelectedPerson) ? "Second"
                : ThirdDataCollection.Any(i => i.Id == SelectedPerson) ? "Third" : null;
            if (tab != null)
            {
                MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "SelectRepOnCollection", Message = tab }, "UserInterfaceTaskMessage");
            }
        }
    }
}
