/*
 * Loads the current location's drive history, turns each drive whose person is in the session's
 * rep list into a calendar inline event and a list row, and lets the user filter and open those
 * drives. OnAppearing, which RefreshCommand also calls, runs LoadListData. LoadListData fills
 * FirstDataCollection, and UpdateSearchBarData then snapshots it into OrigFirstDataCollection,
 * which Search filters back into FirstDataCollection. Opening a drive, from a row tap or from a
 * DriveMessage, looks its id up in DriveHistoryList, stores the record in App.TempData and
 * navigates to the map route page.
 */
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class DriveViewViewModel : BaseViewModel
    {
        #region Variables
        IDataService _dataService;
        /// <summary>
        /// Starts empty so LoadListData can call Clear and Add on it before any other collection is
        /// assigned.
        /// </summary>
        CalendarEventCollection _calendarEventCollection = new CalendarEventCollection();
        private UserDetail _currentUser;
        private double _searchWidth;
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private double _pageHalfWidth;
        private double _pageHalfHeight;
        private string _searchText;
        Command _searchCommand;
        #endregion

        #region Bindings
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
        /// <summary>
        /// Copy of every row from the last LoadListData, rebuilt in UpdateSearchBarData; every
        /// branch of Search refills the visible list from here, so it stays unset until the first
        /// load finishes.
        /// </summary>
        public ObservableRangeCollection<RepListView> OrigFirstDataCollection { get; set; }
        /// <summary>
        /// Rows the page shows; after the constructor it is only cleared and refilled, never
        /// replaced, so bindings keep the same collection instance.
        /// </summary>
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        public override CalendarEventCollection CalendarInlineEvents
        {
            get { return _calendarEventCollection; }
            set
            {
                SetProperty(ref _calendarEventCollection, value);
            }
        }        

        /// <summary>
        /// Raw drives from the last load; list rows (RowNum) and calendar events (ClassId) carry
        /// each drive's Id so a selection can be mapped back to its record here.
        /// </summary>
        public List<DriveHistory> DriveHistoryList { get; set; }
        public static RepStatusDto CurrentRepStatusDto { get; set; }

        public double SearchWidth
        {
            get
            {
                return _searchWidth;
            }
            set
            {
                SetProperty(ref _searchWidth, value);
            }
        }

        public double PageHeightRequest
        {
            get
            {
                return _pageHeightRequest;
            }

            set
            {
                SetProperty(ref _pageHeightRequest, value);
            }
        }

        public double PageWidthRequest
        {
            get
            {
                return _pageWidthRequest;
            }

            set
            {
                SetProperty(ref _pageWidthRequest, value);
            }
        }

        public double PageHalfWidth
        {
            get
            {
                return _pageHalfWidth;
            }

            set
            {
                SetProperty(ref _pageHalfWidth, value);
            }
        }

        public double PageHalfHeight
        {
            get
            {
                return _pageHalfHeight;
            }

            set
            {
                SetProperty(ref _pageHalfHeight, value);
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Only when SetProperty reports a change, the new text and the currently visible
                // rows go to the base class PerformSearchCommand.
                if (SetProperty(ref _searchText, value))
                {
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        #endregion

        #region Commands
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(ExecuteRefreshCommand);
            }
        }

        void ExecuteRefreshCommand()
        {
            IsBusy = true;
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            FirstDataCollection.Clear();
            // Reloads through the same command the page runs on appearing; the list was emptied
            // just before, so it stays blank until the reload refills it.
            OnAppearing.Execute(null);
            IsRefreshing = false;
            IsBusy = false;
        }


        public ICommand ViewDriveCommand => new Command<RepListView>(CommandViewDrive);
        async void CommandViewDrive(RepListView repListView)
        {
            // RowNum holds the drive Id set in LoadListData, so this maps the tapped row back to
            // its DriveHistory record.
            var datasToProcess = DriveHistoryList.FirstOrDefault(x => x.Id == repListView.RowNum);
            // Save the selected item to temp object for future use if any
            if (datasToProcess != null)
                App.TempData = datasToProcess;

            await Shell.Current.GoToAsync("maproutepage ");
        }

        public ICommand SearchCommand
        {
            get
            {
                // Created once and reused, unlike RefreshCommand, which builds a new Command on
                // each get; CanExecuteSearchCommand always returns true.
                _searchCommand = _searchCommand ?? new Command(Search, CanExecuteSearchCommand);
                return _searchCommand;
            }
        }

        void Search()
        {
            if (!string.IsNullOrEmpty(_searchText))
            {
                // The filter runs over the loaded rows, not the ones shown, so a new search finds
                // rows an earlier search hid. The Contains match is ordinal and case-sensitive.
                var results = OrigFirstDataCollection.Where(x => x.Description.Contains(_searchText)).ToList();
                // With matches, only they are shown; with none, every loaded row is restored, the
                // text is cleared and an info toast says nothing was found.
                if (results != null && results.Count() > 0)
                {
                    FirstDataCollection.Clear();
                    foreach (var drv in results)
                        FirstDataCollection.Add(drv);
                }
                else
                {
                    FirstDataCollection.Clear();
                    foreach (var drv in OrigFirstDataCollection)
                        FirstDataCollection.Add(drv);

                    // Assigning the property rather than the field runs the SearchText setter,
                    // which runs PerformSearchCommand again with the empty string when the text
                    // was not already empty.
                    SearchText = string.Empty;
                    App.Toast("No results found", AppConstants.TypeOfToast.Info, "top", 6);
                    return;
                }
            }
            else
            {
                // Null or empty text means no filter, so all loaded rows are shown again.
                FirstDataCollection.Clear();
                foreach (var drv in OrigFirstDataCollection)
                    FirstDataCollection.Add(drv);

                SearchText = string.Empty;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Sets up only layout sizes, the data service and the message subscription; the drive data
        /// is loaded later by OnAppearing, so the busy overlay here covers setup only.
        /// </summary>
        public DriveViewViewModel()
        {
            App.AddPageLoadLog("DriveViewView Page Loaded");
            App.ShowHideBusy(true, "Loading...");

            Title = "DRIVES";
            _dataService = new DataRepository();

            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            // Half sizes for layout, e.g. a screen width of 400 gives PageHalfWidth 200.
            PageHalfWidth = ScreenWidth / 2;
            PageHalfHeight = ScreenHeight / 2;

            // Another part of the app can open a drive by id: the message needs StartOrStop
            // "LoadMapFromId" and a numeric Id string for int.Parse. Nothing happens before a load
            // has filled DriveHistoryList, or when the id is not in it.
            Xamarin.Forms.MessagingCenter.Subscribe<DriveMessage>(this, "DriveMessage", async (message) =>
            {
                if (message.StartOrStop == "LoadMapFromId" && !string.IsNullOrEmpty(message.Id))
                {
                    var id = int.Parse(message.Id);
                    if (DriveHistoryList != null)
                    {
                        var datasToProcess = DriveHistoryList.FirstOrDefault(x => x.Id == id);
                        // Save the selected item to temp object for future use if any
                        if (datasToProcess != null)
                        {
                            // Unlike the row tap in CommandViewDrive, this path also sets
                            // App.SelectedDrive.
                            App.SelectedDrive = datasToProcess;
                            App.TempData = datasToProcess;
                            await Shell.Current.GoToAsync("maproutepage ");
                        }
                    }
                }
            });

            App.ShowHideBusy(false, "Loading...");
        }
        /// <summary>
        /// Builds a new Command on each get; its body awaits LoadListData, but Execute returns at
        /// the first await, before the load finishes.
        /// </summary>
        public Command OnAppearing => new Command(async () => await LoadListData());
        #endregion

        #region Private methods
        /// <summary>
        /// Requires App.Session; without it an error alert is shown and both lists are left
        /// unchanged.
        /// </summary>
        async System.Threading.Tasks.Task LoadListData()
        {
            if (App.Session != null)
            {
                var users = App.SessionCurrentListReps();
                // Fetches drives for the session's current location, with 0 passed as the second
                // argument.
                DriveHistoryList = await _dataService.DriveHistoryGetAsync(App.Session.CurrentLocationId, 0);

                // Both outputs are cleared first so repeated loads do not duplicate rows or
                // calendar events.
                FirstDataCollection.Clear();
                CalendarInlineEvents.Clear();
                foreach (var drv in DriveHistoryList)
                {
                    DateTime startDate = DateTime.Parse(drv.StartDateTime);
                    DateTime endDate = DateTime.Parse(drv.EndDateTime);
                    // A drive whose PersonId has no match in the session rep list is skipped
                    // entirely and gets neither a calendar event nor a list row.
                    var dataItem = users.FirstOrDefault(x => x.PersonId == drv.PersonId);
                    if (dataItem != null)
                    {
                        var clr = Xamarin.Forms.Color.Silver;
                        // Subject is rep name, start time and distance, e.g. a start at 9:05 with
                        // distance 12.3 gives "{RepName}, 9:05 AM (12.3)"; ClassId keeps the drive
                        // Id as text.
                        var calItem = new Syncfusion.SfCalendar.XForms.CalendarInlineEvent()
                        {
                            StartTime = startDate,
                            EndTime = endDate,
                            Subject = $"{ dataItem.RepName}, {startDate.ToString("h:mm tt")}" + $" ({ drv.Distance})",
                            Color = clr,
                            ClassId = drv.Id.ToString()
                        };

                        CalendarInlineEvents.Add(calItem);

                        var rListItem = new RepListView();
                        // Id is the person's id, which UpdateSearchBarData compares with the
                        // signed-in user; RowNum below is the drive's own Id.
                        rListItem.Id = drv.PersonId;
                        rListItem.FriendlyName = dataItem.RepName;
                        // Short weekday, day, short month and time, plus distance; Search matches
                        // its text against this Description.
                        rListItem.Description = $"{startDate.ToString("ddd d MMM h:mm tt")}" + $" ({ drv.Distance})";
                        rListItem.IsAvatarEnabled = true;
                        rListItem.IsRowNum = false;
                        rListItem.RowData = drv.RouteData;
                        rListItem.AvatarIndex = dataItem.AvatarIndex;

                        // Avatar file name is person id and avatar index, e.g. person 42 with
                        // index 3 gives ServerAvatarPath followed by "42_3.jpg".
                        rListItem.AvatarLink = $"{App.ServerAvatarPath}{dataItem.PersonId}_{dataItem.AvatarIndex}.jpg";
                        rListItem.RowNum = drv.Id;
                        rListItem.CalInLineEvent = calItem;

                        FirstDataCollection.Add(rListItem);
                    }
                }
                // Must run after the loop, because it snapshots the finished list for searching.
                UpdateSearchBarData();
            }
            else
                App.Alert("Data Error:059", "Please contact Lordanex", "CLOSE");
        }
        /// <summary>
        /// Rebuilds all search-bar state from the current FirstDataCollection: the copy Search
        /// filters, the data handed to PerformSearchCommand, and the count and current-user flags
        /// the bar shows.
        /// </summary>
        void UpdateSearchBarData()
        {
            if (App.Session != null)
            {
                // True when any loaded row belongs to the signed-in user, compared through
                // RepListView.Id, which holds the person id.
                var isPersonPresent = FirstDataCollection.Where(i => i.Id == App.Session.UserDetails.Id).Count() > 0;

                PerformSearchDatas = new PerformSearchData { OriginalRepListDatas = FirstDataCollection.ToList() };
                // A new collection holding the same rows, so a later Clear or Add on
                // FirstDataCollection leaves this copy intact.
                OrigFirstDataCollection = new ObservableRangeCollection<RepListView>(FirstDataCollection);
                SearchBarData = new SearchBarView
                {
                    TagName = "drive",
                    DisplayName = "drive",
                    AvailableCount = FirstDataCollection.Count(),
                    IsCurrentUserPresent = isPersonPresent,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType
                };

                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = isPersonPresent
                };

                UserDetailData = App.Session.UserDetails;
            }
            else
                App.Alert("Data Error:049", "Please contact Lordanex", "CLOSE");
        }

        bool CanExecuteSearchCommand()
        {
            return true;
        }
        #endregion
    }
}
