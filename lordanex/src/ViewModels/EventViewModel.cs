/*
 * Lists the session's upcoming events as rows and lets the user add, edit, close, call and filter
 * them. The constructor reads the session once to fix OppApptTypeId, which later decides how
 * widely LoadListData scopes its data service query. Loaded events pass through InitDataFromRaw,
 * which turns each into a RepListView row in FirstDataCollection, keeps a copy in
 * OrigFirstDataCollection for restoring after a filter, and rebuilds the search bar state. Add and
 * edit hand a CustomerApptDto to the "addevent" route through App.TempData, and a delete sends the
 * event back marked closed and then reloads.
 */
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Refit;
using Syncfusion.SfCalendar.XForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace lordanex.ViewModels
{
    public class EventViewModel : BaseViewModel
    {
        /// <summary>
        /// Filter text; Search reads this field directly rather than the property.
        /// </summary>
        string _searchText = string.Empty;

        //
        // NOTE - SearchText is setup for search bar to automaticaly filter. 
        //      - This behavior might not be best for pages with a large collection of rows
        public ObservableRangeCollection<RepListView> OrigFirstDataCollection { get; set; }
        /// <summary>
        /// On a real change, the text and the current rows go into PerformSearchDatas, which
        /// UpdateSearchBarData assigns after each load, and then PerformSearchCommand runs. Setting
        /// the same value again does nothing because SetProperty returns false.
        /// </summary>
        public string SearchText
        {
            get => _searchText;

            set
            {
                if (SetProperty(ref _searchText, value))
                {
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }
        /// <summary>
        /// Rows bound to the list. Each load empties and refills it, and Search narrows it in
        /// place.
        /// </summary>
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }
        
        private IDataService _dataService;
        /// <summary>
        /// Scope code for the event query: 4 filters by location, 3 by location and list, and 2 or
        /// any other value by location, list and person. See LoadListData.
        /// </summary>
        public int OppApptTypeId { get; set; }

        private UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        CustomerApptDto _currentEvent;
        public CustomerApptDto CurrentEvent
        {
            get => _currentEvent;
            set => SetProperty(ref _currentEvent, value);
        }

        RepListView _selectedRow;
        public RepListView SelectedRow
        {
            get => _selectedRow;
            set => SetProperty(ref _selectedRow, value);
        }

        private double _searchWidth;
        public double SearchWidth
        {
            get => _searchWidth;
            set => SetProperty(ref _searchWidth, value);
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

        private string _friendlyName;
        public string FriendlyName
        {
            get => _friendlyName;
            set => SetProperty(ref _friendlyName, value);
        }

        private string _locationName;
        public string LocationName
        {
            get => _locationName;
            set => SetProperty(ref _locationName, value);
        }


        /// <summary>
        /// Everything here runs synchronously, so the busy indicator shown at the start is hidden
        /// again before any data loads. Rows arrive only when InitDataCommand runs.
        /// </summary>
        public EventViewModel()
        {
            App.AddPageLoadLog("EventView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            Title = "EVENTS";
            IsBusy = true;
            SearchWidth = ScreenWidth - 60;
            _dataService = new DataRepository();
            FirstDataCollection = new ObservableRangeCollection<RepListView>();

            PageHalfWidth = ScreenWidth / 2;
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            if (App.Session != null)
            {
                var activeLocation = App.SessionGetActiveLocation(false);

                FriendlyName = App.Session.FriendlyName;
                LocationName = activeLocation.Name;
                CurrentUser = App.Session.UserDetails;

                // Role ids of 5 and below skip the active list and get scope 4, so they see every
                // event at the location. Higher ids take the scope of the active list.
                if (App.Session.RoleId <= 5) //  is admin -admin or manager 
                { //Bypasses list rule, and uses list admin appttype as location query
                    OppApptTypeId = 4; //Local (available for all) - Location
                }
                else
                {
                    var activeList = App.SessionGetActiveList();
                    OppApptTypeId = activeList.OppApptTypeId;
                }
            }
            else
            {
                // With no session, OppApptTypeId stays 0, and LoadListData shows its own error
                // instead of querying.
                App.Alert("Data Error:060", "Please contact Lordanex", "CLOSE");
            }

            // Another part of the app can open the add page by sending a UserInterfaceTaskMessage
            // whose task is "LoadAddEventPage"; other task names are ignored. AddEvent then runs
            // with a null row, which it never reads.
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", (message) =>
            {
                switch (message.InterfaceTask)
                {
                    case "LoadAddEventPage":
                        AddCommand.Execute(null);
                        break;

                    default:
                        break;
                }
            });

            App.ShowHideBusy(false, "Loading...");
        }

        #region COMMANDS
        /// <summary>
        /// Each access builds a new Command. Every command here except SearchCommand does the same.
        /// </summary>
        public ICommand RefreshCommand => new Command(ExecuteRefreshCommand);
        void ExecuteRefreshCommand()
        {
            IsBusy = true;
            if (IsRefreshing) return;
            IsRefreshing = true;
            // Clearing first means the list shows empty while the new query runs.
            FirstDataCollection.Clear();
            // Execute starts LoadListData without waiting for it. The two flags below are
            // therefore reset once it reaches its first await, not after the rows arrive.
            // LoadListData clears IsBusy again itself when it finishes.
            InitDataCommand.Execute(null);
            IsRefreshing = false;
            IsBusy = false;
        }

        public ICommand AddCommand => new Command<RepListView>(AddEvent);
        /// <summary>
        /// Prepares a blank event with a default start time and opens the add page.
        /// </summary>
        async void AddEvent(RepListView repListView)
        {
            CurrentEvent = new CustomerApptDto();
            var now = App.GetServerTime();

            //Set default time one hr at 00
            if (now.Minute > 30)
                now = now.AddHours(2);
            else
                now = now.AddHours(1);

            // The time is pushed forward and then cut to the whole hour. For example, 14:45
            // becomes 16:45 and then 16:00, and 14:20 becomes 15:20 and then 15:00. The default is
            // therefore at least 30 minutes ahead, and near midnight it rolls into the next day
            // (23:40 gives 01:00).
            var safeTime = new TimeSpan(now.Hour, 0, 0);

            // EventDate keeps the minutes of the shifted time as current-culture text, while
            // EventTime carries the rounded hour.
            CurrentEvent.EventDate = now.ToString();
            CurrentEvent.EventTime = safeTime;

            // IsFirstRecord marks that no event rows are shown yet.
            if (FirstDataCollection.Count == 0)
                CurrentEvent.IsFirstRecord = true;

            // The add page receives the event it edits through App.TempData.
            App.TempData = CurrentEvent;
            Shell.Current.FlyoutIsPresented = false;
            await Shell.Current.GoToAsync("addevent");
        }

        public ICommand UpdateCommand => new Command<RepListView>(UpdateEvent);
        /// <summary>
        /// Opens the add page on an existing event. The row's RowData holds the CustomerApptDto
        /// stored by InitDataFromRaw.
        /// </summary>
        async void UpdateEvent(RepListView repListView)
        {
            CurrentEvent = repListView.RowData as CustomerApptDto;
            // EventTime is taken from the stored date text. If that text does not parse, the DTO
            // keeps whatever EventTime it already had.
            if (DateTime.TryParse(CurrentEvent.EventDate, out DateTime theDateTime))
            {
                CurrentEvent.EventTime = theDateTime.TimeOfDay;
            }
            App.TempData = CurrentEvent;
            Shell.Current.FlyoutIsPresented = false;
            await Shell.Current.GoToAsync("addevent");
        }


        // A tapped row opens like the update swipe.
        public ICommand RowTapCommand => UpdateCommand;

        public ICommand DeleteCommand => new Command<RepListView>(DeleteEvent);
        async void DeleteEvent(RepListView repListView)
        {
            CurrentEvent = repListView.RowData as CustomerApptDto;

            bool answer = await Shell.Current.DisplayAlert("Confirm", $"Confirm - Delete Event: {CurrentEvent.FirstName} {CurrentEvent.LastName} {CurrentEvent.Comment}?", "OKAY", "CANCEL");
            if (answer)
            {
                // Deletion is a soft close: a new DTO copies the event's identifying fields, sets
                // IsClosed, and is sent through UpdateCustomerAppt. ListId and PersonId come from
                // the current session, not from the event. Cancelling the prompt does nothing.
                var deleteEvent = new CustomerApptDto 
                { 
                    LocationId = CurrentEvent.LocationId, 
                    CustomerId = CurrentEvent.CustomerId, 
                    FirstName = CurrentEvent.FirstName, 
                    LastName = CurrentEvent.LastName, 
                    Comment = CurrentEvent.Comment,
                    ListId = App.Session.CurrentListId,
                    EventTypeId = 1,
                    EventDate = CurrentEvent.EventDate,
                    ScheduleEventId = CurrentEvent.ScheduleEventId, 
                    PersonId = App.Session.PersonId, 
                    IsClosed = true,
                };

                // Success reloads the whole list. Failure leaves the rows unchanged and shows an
                // error toast.
                if (await _dataService.UpdateCustomerAppt(deleteEvent, App.Session.PersonId))
                {
                    ExecuteRefreshCommand();
                }
                else
                {
                    App.Toast("Problem Deleting Event", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
            }
        }

        public ICommand CallCommand => new Command<RepListView>(CallUser);
        /// <summary>
        /// Dialing is tried only on a physical device; simulators get a warning toast instead.
        /// </summary>
        void CallUser(RepListView repListView)
        {
            if (DeviceInfo.DeviceType == DeviceType.Physical)
            {
                try
                {
                    // PhoneDialer.Open throws ArgumentNullException for a null or blank number and
                    // FeatureNotSupportedException where dialing is unavailable. Each gets its own
                    // message, and any other exception gets a generic alert.
                    PhoneDialer.Open(repListView.MobileNumber);
                }
                catch (ArgumentNullException)
                {
                    App.Toast("Number was null or white space", AppConstants.TypeOfToast.Warning, "top", 6);
                }
                catch (FeatureNotSupportedException)
                {
                    App.Toast("Phone Dialer is not supported on this device", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
                catch (Exception)
                {
                    // Other error has occurred.
                    App.Alert("Data Error:017", "Please contact Lordanex", "CLOSE");
                }
            }
            else
            {
                App.Toast("This will not work on simulator", AppConstants.TypeOfToast.Warning, "top", 6);
            }
        }

        private Command _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                // Created once and cached, unlike the other commands, so every binding and caller
                // shares one instance.
                _searchCommand = _searchCommand ?? new Command(Search, CanExecuteSearchCommand);
                return _searchCommand;
            }
        }

        /// <summary>
        /// Filters FirstDataCollection in place by Description, which holds the first name, last
        /// name and details. Contains is case-sensitive, so "smith" does not match "Smith".
        /// Filtering rows that are already filtered narrows them further. A query with no match
        /// restores OrigFirstDataCollection, clears the text and shows a toast.
        /// </summary>
        void Search()
        {
            if (!string.IsNullOrEmpty(_searchText))
            {
                var filteredFirstDataCollection = FirstDataCollection.Where(x => x.Description.Contains(_searchText)).ToList();
                if (filteredFirstDataCollection != null && filteredFirstDataCollection.Count() > 0)
                {
                    FirstDataCollection.Clear();
                    foreach (var item in filteredFirstDataCollection)
                    {
                        FirstDataCollection.Add(item);
                    }
                    return;
                }
                else
                {
                    FirstDataCollection.Clear();
                    foreach (var item in OrigFirstDataCollection)
                    {
                        FirstDataCollection.Add(item);
                    }
  
                    // The SearchText setter runs first. The text was not empty, so it changes and
                    // PerformSearchCommand runs once more; then the field is set to empty as well.
                    _searchText = this.SearchText = string.Empty;
                    App.Toast("No results found", AppConstants.TypeOfToast.Info, "top", 6);
                }
            }
            else
            {
                FirstDataCollection.Clear();
                foreach (var item in OrigFirstDataCollection)
                {
                    FirstDataCollection.Add(item);
                }
                // If the text is already empty, the setter sees no change and no search command
                // runs.
                _searchText = this.SearchText = string.Empty;
            }
        }
        #endregion COMMANDS

        private bool CanExecuteSearchCommand()
        {
            return true;
        }

        /// <summary>
        /// Each Execute starts a new load without awaiting it.
        /// </summary>
        public Command InitDataCommand => new Command(async () => await LoadListData());
        private async Task LoadListData()
        {
            if (App.Session != null)
            {
                BusyMessage = "Loading..";

                //Only display THIS week events
                var now = App.GetServerTime().Date;
                // EventTypeId 1 matches the type that DeleteEvent writes back. The date is sent as
                // the server's current date in text form.
                var getCustomerApptDto = new GetCustomerApptDto()
                {
                    EventTypeId=1,  //Calls
                    ListHistoryDate = now.ToString(),
                    AddDays = 5
                };

                var events = new List<CustomerApptDto>();
                // A 0 id leaves that level unfiltered. Scope 4 passes only the location, 3 adds
                // the current list, and 2 or any other value also adds the user's own PersonId.
                switch (OppApptTypeId)
                {
                    case 4: //Local (RM) show ALL events - Location
                        events = await Events(getCustomerApptDto, App.Session.CurrentLocationId, 0, 0);
                        break;
                    case 3: //Shift (RM) show ALL events - List
                        events = await Events(getCustomerApptDto, App.Session.CurrentLocationId, App.Session.CurrentListId, 0);
                        break;
                    case 2: //Rep (RM) show THEIR events - Rep
                        events = await Events(getCustomerApptDto, App.Session.CurrentLocationId, App.Session.CurrentListId, App.Session.PersonId);
                        break;
                    default: //Rep (RM) show THEIR events - Rep
                        events = await Events(getCustomerApptDto, App.Session.CurrentLocationId, App.Session.CurrentListId, App.Session.PersonId);
                        break;
                }

                // Rows are built before the empty check, so the list is cleared even when nothing
                // came back.
                InitDataFromRaw(events);

                BusyMessage = "Loading...";
                // The check uses the server result, not the shown rows. If a floor-only user's
                // events all belong to others, no rows show and the add page does not open. When
                // nothing is returned, the add page opens at once with the same rounded default
                // time as AddEvent.
                if (events.Count == 0)
                {
                    BusyMessage = "No events found!";
                    IsBusy = false;
                    CurrentEvent = new CustomerApptDto();
                    var now2 = App.GetServerTime();

                    //Set default time one hr at 00
                    if (now2.Minute > 30)
                        now2 = now2.AddHours(2);
                    else
                        now2 = now2.AddHours(1);

                    var safeTime = new TimeSpan(now2.Hour, 0, 0);

                    CurrentEvent.EventDate = now2.ToString();
                    CurrentEvent.EventTime = safeTime;

                    // Always true here, because an empty result leaves FirstDataCollection empty.
                    if (FirstDataCollection.Count == 0)
                        CurrentEvent.IsFirstRecord = true;

                    App.TempData = CurrentEvent;
                    await Shell.Current.GoToAsync("addevent");
                }
                BusyMessage = string.Empty;
                IsBusy = false;
            }
            else
            {
                // Without a session, the busy state is cleared and an alert is shown instead of
                // querying.
                BusyMessage = string.Empty;
                IsBusy = false;
                App.Alert("Data Error:018", "Please contact Lordanex", "CLOSE");
            }
        }

        /// <summary>
        /// Turns event DTOs into list rows, snapshots them for search, and refreshes the search bar
        /// inputs.
        /// </summary>
        private void InitDataFromRaw(List<CustomerApptDto> events)
        {
            FirstDataCollection.Clear();


            // Floor-only users see only events whose PersonId is their own, whatever scope the
            // query used.
            if (IsRep())
                events = events.Where(i => i.PersonId == App.Session.PersonId).ToList();

            foreach (var ev in events)
            {
                // The date text is parsed with the current culture and shown as weekday, month,
                // day and 12-hour time.
                var theDateTime = DateTime.Parse(ev.EventDate);

                // Id carries the event's PersonId, which UpdateSearchBarData compares with the
                // current user's Id. Description is the text that Search matches.
                var item = new RepListView
                {
                    Id = ev.PersonId.Value,
                    FriendlyName = theDateTime.ToString("ddd MMM dd h:mm tt"),
                    Description = ev.FirstName + ' ' + ev.LastName + ' ' + ev.Details,
                    IsAvatarEnabled = false,
                    TurnToAvatarIndex = 0,
                    FinanceTurnToAvatarIndex = 0,
                    StatusId= 0,
                    TurnToFriendlyName = string.Empty,
                    TurnToAvatarLink = string.Empty,
                    FinanceTurnToFriendlyName = string.Empty,
                    FinanceTurnToAvatarLink = string.Empty,
                    StatusIcon = null,
                    BreadCrumbIcon = string.Empty,
                    IsRowNum = false,
                    IsOnHold = false,
                    IsNotOnHold = false,
                    MobileNumber = ev.MobileNumber
                };
                // RowData keeps the DTO so that update and delete can recover it from the row.
                item.RowData = ev;
                FirstDataCollection.Add(item);
            }

            //Save data for Search
            OrigFirstDataCollection = new ObservableRangeCollection<RepListView>();
            // A new snapshot is made on each load; Search restores from it after a filter.
            foreach (var item in FirstDataCollection)
                OrigFirstDataCollection.Add(item);

            UpdateSearchBarData();

        }

        /// <summary>
        /// Only the floor-only role counts as a rep here.
        /// </summary>
        private static bool IsRep()
        {
            return App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly;
        }

        /// <summary>
        /// Wraps the data service call with busy state. IsBusy stays raised for the caller to
        /// clear.
        /// </summary>
        async Task<List<CustomerApptDto>> Events(GetCustomerApptDto getCustomerApptDto, int locationId, int listId, int personId)
        { 
            IsBusy = true;
            BusyMessage = "Loading.";
            List<CustomerApptDto> events = await _dataService.Events(getCustomerApptDto, locationId, listId, personId);
            BusyMessage = string.Empty;
            return events;
        }

        /// <summary>
        /// Rebuilds the search bar inputs from the current rows. With no session, it alerts and
        /// leaves them as they were.
        /// </summary>
        private void UpdateSearchBarData()
        {
            if (App.Session != null)
            {
                // True when any row's Id, which is an event's PersonId, matches the current user's
                // Id.
                var isCurrentUserPresent = FirstDataCollection.Where(i => i.Id == App.Session.UserDetails.Id).Count() > 0;
                // A fresh PerformSearchData holds a copy of the rows as loaded. The SearchText
                // setter later fills in the text and the current rows.
                PerformSearchDatas = new PerformSearchData
                {
                    OriginalRepListDatas = FirstDataCollection.ToList()
                };
                // SearchBarData counts the loaded rows and tags them as events.
                SearchBarData = new SearchBarView
                {
                    TagName = "event",
                    DisplayName = "event",
                    AvailableCount = FirstDataCollection.Count,
                    IsCurrentUserPresent = isCurrentUserPresent,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType,
                };
                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = isCurrentUserPresent,
                };

                UserDetailData = App.Session.UserDetails;
            }
            else
            {
                App.Alert("Data Error:019", "Please contact Lordanex", "CLOSE");
            }
        }
    }
}
