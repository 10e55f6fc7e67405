/*
 * Base view model that gives views property change notification, shared display state and a search
 * flow over rep list items. Most setters go through SetProperty, which raises PropertyChanged only
 * when the value actually changes. PerformSearchCommand takes a PerformSearchData and stores the
 * results from DataHelper, the search string and the original rotation clock flag. It then calls
 * OnTextChanged, which refills the caller's list, rebuilds the calendar events and status groups,
 * and decides whether the rotation clock shows. The constructor sets LocationPermissionColor from
 * App.LocationPermissionStatus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Essentials;

using lordanex.Models;
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using Syncfusion.SfCalendar.XForms;
using System.Runtime.CompilerServices;

namespace lordanex.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each instance resolves its own reference through DependencyService when it is
        /// constructed. It is a plain public field, so reassigning it raises no change
        /// notification.
        /// </summary>
        public IDependencyService dependencyService = DependencyService.Get<IDependencyService>();
        Color _locationPermissionColor = Color.White;
        public Color LocationPermissionColor
        {
            get => _locationPermissionColor;
            set { SetProperty(ref _locationPermissionColor, value); }
        }
        bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            // Unlike the other setters, this raises PropertyChanged on every assignment, even when
            // the value is the same.
            set { isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }
        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string busyMessage;

        public string BusyMessage
        {
            get { return busyMessage; }
            set { SetProperty(ref busyMessage, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Both sizes are read from MainPage on every access, so Application.Current.MainPage must
        /// be set first. No notification is raised when the page resizes.
        /// </summary>
        public double ScreenWidth => Application.Current.MainPage.Width;
        public double ScreenHeight => Application.Current.MainPage.Height;

        UserDetail _userDetailData;
        public UserDetail UserDetailData
        {
            get => _userDetailData;
            set { SetProperty(ref _userDetailData, value); }
        }

        SearchBarView _searchBarData;
        public SearchBarView SearchBarData
        {
            get => _searchBarData;
            set { SetProperty(ref _searchBarData, value); }
        }

        SearchBarInfo _searchBarInfoData;
        public SearchBarInfo SearchBarInfoData
        {
            get => _searchBarInfoData;
            set { SetProperty(ref _searchBarInfoData, value); }
        }


        /// <summary>
        /// Uses the default equality comparer, which for classes without an Equals override
        /// compares references. For example, setting Title to "A" twice raises one notification.
        /// onChanged runs after the store and before the notification, and the return value tells
        /// callers whether anything changed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }



        /// <summary>
        /// Only one of these checks can match. Granted, or any other status, leaves the initial
        /// White.
        /// </summary>
        public BaseViewModel()
        {
            if (App.LocationPermissionStatus == PermissionStatus.Denied)
            {
                LocationPermissionColor = Color.Red;
            }

            if (App.LocationPermissionStatus == PermissionStatus.Disabled)
            {
                LocationPermissionColor = Color.Gray;
            }

            if (App.LocationPermissionStatus == PermissionStatus.Restricted)
            {
                LocationPermissionColor = Color.Orange;
            }

            if (App.LocationPermissionStatus == PermissionStatus.Unknown)
            {
                LocationPermissionColor = Color.PaleTurquoise;
            }
        }

        PerformSearchData _performSearchDatas;
        public PerformSearchData PerformSearchDatas
        {
            get => _performSearchDatas;
            set { SetProperty(ref _performSearchDatas, value); }

        }

        string _selAvatarName;
        public string SelAvatarName
        {
            get => _selAvatarName;
            set { SetProperty(ref _selAvatarName, value); }
        }

        /// <summary>
        /// Get-only and virtual, so it is null unless a derived view model overrides it.
        /// </summary>
        public virtual ICommand AvatarClickCommand { get; }

        public ICommand PerformSearchCommand
        {

            get
            {
                // Each read of the property builds a new Command. The parameter must not be null,
                // because data.SearchString is read without a check. A null
                // OriginalIsRotationClockShown becomes false.
                return new Command<PerformSearchData>(
                    execute: (data) =>
                    {
                        SearchResults = DataHelper.GetSearchResults(data.SearchString, data.OriginalRepListDatas);
                        OrigIsRotationClockShown = data.OriginalIsRotationClockShown.GetValueOrDefault();
                        SearchString = data.SearchString;
                        // SearchResults, OrigIsRotationClockShown and SearchString must be set
                        // before this call, because OnTextChanged reads all three.
                        OnTextChanged(data.CurrentReplListData);
                    });
            }
        }


        public class PerformSearchData
        {
            public string SearchString { get; set; }
            /// <summary>
            /// The collections start out empty, so they are non-null unless a caller sets them to
            /// null.
            /// </summary>
            public ObservableRangeCollection<RepListView> CurrentReplListData { get; set; } = new ObservableRangeCollection<RepListView>();
            public ObservableRangeCollection<RepListViewGroup> CurrentRepListGroupData { get; set; } = new ObservableRangeCollection<RepListViewGroup>();
            public bool? OriginalIsRotationClockShown { get; set; }
            public List<RepListView> OriginalRepListDatas { get; set; } = new List<RepListView>();
        }

        List<RepListView> _searchResults;
        public List<RepListView> SearchResults
        {
            get => _searchResults;
            set { SetProperty(ref _searchResults, value); }
        }

        string _searchString = string.Empty;
        internal string SearchString
        {
            get => _searchString;
            set { SetProperty(ref _searchString, value); }
        }

        bool _origIsRotationClockShown;
        internal bool OrigIsRotationClockShown
        {
            get => _origIsRotationClockShown;
            set { SetProperty(ref _origIsRotationClockShown, value); }
        }

        ObservableRangeCollection<RepListViewGroup> _groupDataCollection;
        public virtual ObservableRangeCollection<RepListViewGroup> GroupDataCollection
        {
            get => _groupDataCollection;
            set { SetProperty(ref _groupDataCollection, value); }
        }

        CalendarEventCollection _calendarInlineEvents;
        public virtual CalendarEventCollection CalendarInlineEvents
        {
            get => _calendarInlineEvents;
            set { SetProperty(ref _calendarInlineEvents, value); }
        }

        bool _isRotationClockShown;
        public virtual bool IsRotationClockShown
        {
            get => _isRotationClockShown;
            set { SetProperty(ref _isRotationClockShown, value); }
        }

        string _activePage;
        public virtual string ActivePage
        {
            get => _activePage;
            set { SetProperty(ref _activePage, value); }
        }

        /// <summary>
        /// Mutates the caller's collection in place and replaces GroupDataCollection and
        /// CalendarInlineEvents with fresh instances, so earlier groups or events never carry over
        /// from a previous search.
        /// </summary>
        public void OnTextChanged(ObservableRangeCollection<RepListView> ListViewDatas)
        {

            ListViewDatas.Clear();


            // Group Data will be put here:
            GroupDataCollection = new ObservableRangeCollection<RepListViewGroup>();
            CalendarInlineEvents = new CalendarEventCollection();

            // SearchResults must be non-null here, or the loop throws.
            foreach (RepListView i in SearchResults)
            {
                ListViewDatas.Add(i);

                // Items without a calendar event still go into the list, but they add nothing to
                // the calendar.
                if (i.CalInLineEvent != null)
                {
                    CalendarInlineEvents.Add(new CalendarInlineEvent
                    {
                        StartTime = i.CalInLineEvent.StartTime,
                        EndTime = i.CalInLineEvent.EndTime,
                        Subject = i.CalInLineEvent.Subject,
                        ClassId = i.CalInLineEvent.ClassId
                    });
                }
            }

            //Creating group and add in the group collection
            List<RepListView> repList = new List<RepListView>();
            // The copy holds the same items in the same order as SearchResults, because the
            // collection was just cleared and refilled from it.
            foreach (RepListView item in ListViewDatas)
            {
                repList.Add(item);
            }

            // Only status -1, -2 and -3 are grouped, so items with other statuses appear in the
            // flat list but in no group. For example, statuses [-1, -3, 5, -1] give UNATTENDED
            // with 2 items and ASSIGNED with 1, leave out WAITING, and put the status 5 item in
            // the flat list only.
            List<RepListView> UnAttendedGroup = repList.Where(i => i.StatusId == -1).ToList();
            List<RepListView> WaitingGroup = repList.Where(i => i.StatusId == -2).ToList();
            List<RepListView> AssignedGroup = repList.Where(i => i.StatusId == -3).ToList();
            // Empty groups are skipped, and groups that are present always keep the order
            // UNATTENDED, WAITING, ASSIGNED.
            if (UnAttendedGroup.Count > 0) { GroupDataCollection.Add(new RepListViewGroup("UNATTENDED", UnAttendedGroup)); }
            if (WaitingGroup.Count > 0) { GroupDataCollection.Add(new RepListViewGroup("WAITING", WaitingGroup)); }
            if (AssignedGroup.Count > 0) { GroupDataCollection.Add(new RepListViewGroup("ASSIGNED", AssignedGroup)); }

            // The saved clock state comes back only on the "position" page with an empty search.
            // Any search text, for example "ab", or any other page hides the clock.
            if (ActivePage == "position" && string.IsNullOrEmpty(SearchString))
            {
                IsRotationClockShown = OrigIsRotationClockShown;
            }
            else
            {
                IsRotationClockShown = false;
            }
        }

    }
}
