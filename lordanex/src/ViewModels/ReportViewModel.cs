/*
 * Drives a report screen with three tabs: yesterday, today and month-to-date. Each tab shows tiles
 * built from report data that the data service returns for the active location and list. A load
 * first fetches the selected tab, then fetches the other two at the same time, then stores the
 * results in App.ReportDatas under the list id. Later loads for the same list replay that store
 * until RefreshCommand drops the entry. The active list can be changed by swiping or by picking
 * from an action sheet, and a row of up to ten dots, coloured here, shows which list is active.
 */
using Newtonsoft.Json;
using lordanex.Helpers;
using lordanex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class ReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Hours handed to the report service and used to turn UTC into local time. It starts at 6
        /// and is replaced by the active location's offset whenever a session exists.
        /// </summary>
        int _timeOffSet = 6;
        IDataService _dataService;
        /// <summary>
        /// Tiles bound to each tab. After a load with no report, such a list holds one blank
        /// placeholder tile, while the matching *Datas list stays empty.
        /// </summary>
        List<RepAccTile> _yesterdayCollection;
        List<RepAccTile> _todayCollection;
        List<RepAccTile> _mtdCollection;
        int _activeTab;
        /// <summary>
        /// Detail for the tile the user last picked. It is filled from the "ReportDetailMessage"
        /// subscription and emptied again by ClearSelectedItems.
        /// </summary>
        List<DataItem> _selectedDataItems;
        string _selectedTileName;
        string _selectedTileResult;
        int _currentPersonId;
        int _locationId;
        int _currentListId;
        int _currentServiceTypeId;
        string _firstVisitTypeName;
        int _firstVisitTypeResult;
        bool _isFirstVisitTypeVisible;
        string _secondVisitTypeName;
        int _secondVisitTypeResult;
        bool _isSecondVisitTypeVisible;
        double _pageWidthRequest;
        double _deviceWidthRequest;
        double _pageHeightRequest;
        string _lastUpdated;
        /// <summary>
        /// The same tile objects as the matching *Collection, kept in their own list. These are the
        /// lists that AddReportDataToMemory caches and LoadDataFromMemory replays.
        /// </summary>
        List<RepAccTile> _yesterdayDatas;
        List<RepAccTile> _todayDatas;
        List<RepAccTile> _mtdDatas;
        string _lastUpdatedTimeOnly;
        /// <summary>
        /// Which of the ten title dots are shown. SetTitleDots sets the first N of them from the
        /// number of lists.
        /// </summary>
        bool _isList1Active;
        bool _isList2Active;
        bool _isList3Active;
        bool _isList4Active;
        bool _isList5Active;
        bool _isList6Active;
        bool _isList7Active;
        bool _isList8Active;
        bool _isList9Active;
        bool _isList10Active;
        string _currentListName;
        /// <summary>
        /// Dot colours: white marks the active list and light blue marks the rest. Dot 1 starts
        /// white, so the first list looks active until SetActiveTitleDot runs.
        /// </summary>
        private Color _list1Color = Color.FromHex("#FFFFFF");
        private Color _list2Color = Color.FromHex("#87cefa");
        private Color _list3Color = Color.FromHex("#87cefa");
        private Color _list4Color = Color.FromHex("#87cefa");
        private Color _list5Color = Color.FromHex("#87cefa");
        private Color _list6Color = Color.FromHex("#87cefa");
        private Color _list7Color = Color.FromHex("#87cefa");
        private Color _list8Color = Color.FromHex("#87cefa");
        private Color _list9Color = Color.FromHex("#87cefa");
        private Color _list10Color = Color.FromHex("#87cefa");

        public List<RepAccTile> YesterdayCollection
        {
            get => _yesterdayCollection;
            set => SetProperty(ref _yesterdayCollection, value);
        }

        public List<RepAccTile> TodayCollection
        {
            get => _todayCollection;
            set => SetProperty(ref _todayCollection, value);
        }

        public List<RepAccTile> MtdCollection
        {
            get => _mtdCollection;
            set => SetProperty(ref _mtdCollection, value);
        }

        public ICommand RefreshCommand { get; }
        /// <summary>
        /// Tab index: 0 is yesterday, 1 is today, and any other value is treated as month-to-date.
        /// Each set runs RefreshCommand, which drops the cached report for the active list and
        /// reloads, so RefreshCommand must already exist before ActiveTab is assigned.
        /// </summary>
        public int ActiveTab
        {
            get => _activeTab;
            set
            {
                SetProperty(ref _activeTab, value);

                RefreshCommand.Execute(null);
            }
        }

        public List<DataItem> SelectedDataItems
        {
            get => _selectedDataItems;
            set
            {
                SetProperty(ref _selectedDataItems, value);
            }
        }

        public string SelectedTileName
        {
            get => _selectedTileName;
            set => SetProperty(ref _selectedTileName, value);
        }

        public string SelectedTileResult
        {
            get => _selectedTileResult;
            set => SetProperty(ref _selectedTileResult, value);
        }
        public int TimeOffSet
        {
            get => _timeOffSet;
            set => SetProperty(ref _timeOffSet, value);
        }
        public int CurrentPersonId
        {
            get => _currentPersonId;
            set => SetProperty(ref _currentPersonId, value);
        }
        public int LocationId
        {
            get => _locationId;
            set => SetProperty(ref _locationId, value);
        }
        public int CurrentListId
        {
            get => _currentListId;
            set => SetProperty(ref _currentListId, value);
        }

        public int CurrentServiceTypeId
        {
            get => _currentServiceTypeId;
            set => SetProperty(ref _currentServiceTypeId, value);
        }
        /// <summary>
        /// Visibility follows the text only when SetProperty reports a real change, so assigning
        /// the same name again does not touch IsFirstVisitTypeVisible. An empty string hides the
        /// row.
        /// </summary>
        public string FirstVisitTypeName
        {
            get => _firstVisitTypeName;
            set
            {
                if (SetProperty(ref _firstVisitTypeName, value))
                    IsFirstVisitTypeVisible = !string.IsNullOrEmpty(_firstVisitTypeName);
            }
        }

        public int FirstVisitTypeResult
        {
            get => _firstVisitTypeResult;
            set => SetProperty(ref _firstVisitTypeResult, value);
        }

        public bool IsFirstVisitTypeVisible
        {
            get => _isFirstVisitTypeVisible;
            set => SetProperty(ref _isFirstVisitTypeVisible, value);
        }

        /// <summary>
        /// Same rule as FirstVisitTypeName: the second visit-type row is shown only while this text
        /// is non-empty.
        /// </summary>
        public string SecondVisitTypeName
        {
            get => _secondVisitTypeName;
            set
            {
                if (SetProperty(ref _secondVisitTypeName, value))
                    IsSecondVisitTypeVisible = !string.IsNullOrEmpty(_secondVisitTypeName);
            }
        }
        public int SecondVisitTypeResult
        {
            get => _secondVisitTypeResult;
            set => SetProperty(ref _secondVisitTypeResult, value);
        }

        public bool IsSecondVisitTypeVisible
        {
            get => _isSecondVisitTypeVisible;
            set => SetProperty(ref _isSecondVisitTypeVisible, value);
        }

        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        public double DeviceWidthRequest
        {
            get => _deviceWidthRequest;
            set => SetProperty(ref _deviceWidthRequest, value);
        }

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }

        /// <summary>
        /// The setter stores only the time text, and the getter adds the prefix. Setting "3:45 PM"
        /// reads back as "COMPLETED ACTIVITIES ONLY @ 3:45 PM".
        /// </summary>
        public string LastUpdated
        {
            get => $"COMPLETED ACTIVITIES ONLY @ {_lastUpdated}";
            set => SetProperty(ref _lastUpdated, value);
        }
        public List<RepAccTile> YesterdayDatas
        {
            get => _yesterdayDatas;
            set => SetProperty(ref _yesterdayDatas, value);
        }

        public List<RepAccTile> TodayDatas
        {
            get => _todayDatas;
            set => SetProperty(ref _todayDatas, value);
        }

        public List<RepAccTile> MtdDatas
        {
            get => _mtdDatas;
            set => SetProperty(ref _mtdDatas, value);
        }

        public string LastUpdatedTimeOnly
        {
            get => _lastUpdatedTimeOnly;
            set => SetProperty(ref _lastUpdatedTimeOnly, value);
        }

        public Color List1Color
        {
            get => _list1Color;
            set => SetProperty(ref _list1Color, value);
        }

        public Color List2Color
        {
            get => _list2Color;
            set => SetProperty(ref _list2Color, value);
        }
        public Color List3Color
        {
            get => _list3Color;
            set => SetProperty(ref _list3Color, value);
        }
        public Color List4Color
        {
            get => _list4Color;
            set => SetProperty(ref _list4Color, value);
        }
        public Color List5Color
        {
            get => _list5Color;
            set => SetProperty(ref _list5Color, value);
        }
        public Color List6Color
        {
            get => _list6Color;
            set => SetProperty(ref _list6Color, value);
        }
        public Color List7Color
        {
            get => _list7Color;
            set => SetProperty(ref _list7Color, value);
        }
        public Color List8Color
        {
            get => _list8Color;
            set => SetProperty(ref _list8Color, value);
        }
        public Color List9Color
        {
            get => _list9Color;
            set => SetProperty(ref _list9Color, value);
        }
        public Color List10Color
        {
            get => _list10Color;
            set => SetProperty(ref _list10Color, value);
        }

        public bool IsList1Active
        {
            get => _isList1Active;
            set => SetProperty(ref _isList1Active, value);
        }
        public bool IsList2Active
        {
            get => _isList2Active;
            set => SetProperty(ref _isList2Active, value);
        }
        public bool IsList3Active
        {
            get => _isList3Active;
            set => SetProperty(ref _isList3Active, value);
        }
        public bool IsList4Active
        {
            get => _isList4Active;
            set => SetProperty(ref _isList4Active, value);
        }
        public bool IsList5Active
        {
            get => _isList5Active;
            set => SetProperty(ref _isList5Active, value);
        }
        public bool IsList6Active
        {
            get => _isList6Active;
            set => SetProperty(ref _isList6Active, value);
        }
        public bool IsList7Active
        {
            get => _isList7Active;
            set => SetProperty(ref _isList7Active, value);
        }
        public bool IsList8Active
        {
            get => _isList8Active;
            set => SetProperty(ref _isList8Active, value);
        }
        public bool IsList9Active
        {
            get => _isList9Active;
            set => SetProperty(ref _isList9Active, value);
        }
        public bool IsList10Active
        {
            get => _isList10Active;
            set => SetProperty(ref _isList10Active, value);
        }
        public string CurrentListName
        {
            get => _currentListName;
            set => SetProperty(ref _currentListName, value);
        }

        /// <summary>
        /// Sets up sizes, session ids, empty lists, commands, the message subscription and the
        /// title dots. It fetches no report data itself; loading happens through RefreshCommand or
        /// InitDataCommand.
        /// </summary>
        public ReportViewModel()
        {
            App.AddPageLoadLog("ReportView Page Loaded");

            App.ShowHideBusy(true, "Loading...");

            // Leaves 35 units of margin, so a 400-wide screen gives a page width of 365.
            PageWidthRequest = ScreenWidth - 35;
            DeviceWidthRequest = ScreenWidth;
            PageHeightRequest = ScreenHeight;

            // Without a session the ids stay at 0 and the offset stays at its default of 6, and an
            // alert is shown instead.
            if (App.Session != null)
            {
                var location = App.SessionGetActiveLocation(true);
                TimeOffSet = location.TimeOffset;
                LocationId = location.LocationId;
                CurrentPersonId = App.Session.PersonId;
            }
            else
                App.Alert("Data Error:065", "Please contact Lordanex", "CLOSE");

            // Every list starts empty rather than null, so later Clear calls, foreach loops and
            // the null checks in ExecuteRefreshCommand have a list to work on.
            IsBusy = true;
            YesterdayCollection = new List<RepAccTile>();
            TodayCollection = new List<RepAccTile>();
            MtdCollection = new List<RepAccTile>();
            SelectedDataItems = new List<DataItem>();
            YesterdayDatas = new List<RepAccTile>();
            TodayDatas = new List<RepAccTile>();
            MtdDatas = new List<RepAccTile>();

            _dataService = new DataRepository();

            // Created before anything can set ActiveTab, because that setter runs this command.
            RefreshCommand = new Command(ExecuteRefreshCommand);

            // Copies the active list's id and service type into the properties that the report
            // queries read.
            InitListIdAndServiceTypeId();
            SubscribeMessageCenter();

            // Dots are set only when there is an active list and the location has at least one
            // list. SetTitleDots gives the count, and SetActiveTitleDot highlights the active
            // position.
            var list = App.SessionGetActiveList();
            if (list != null)
            {
                var lists = App.SessionGetActiveLocation(true).Lists;
                if (lists.Count > 0)
                {
                    SetTitleDots(lists.Count);
                    SetActiveTitleDot(list);
                }
            }
            IsBusy = false;
            App.ShowHideBusy(false, "Loading...");
        }
        /// <summary>
        /// Finds the position of the given list in the location's lists, compared with ==, and
        /// makes that dot white. Every other dot goes back to light blue, and CurrentListName takes
        /// the list's name.
        /// </summary>
        private void SetActiveTitleDot(List list)
        {
            var lists = App.SessionGetActiveLocation(true).Lists;

            CurrentListName = list.ListName;

            // Position is 1-based. If the list is not found it stays 0, and no dot is highlighted
            // after the reset below.
            var dotNum = 0;
            for (int i = 0; i < lists.Count; i++)
            {
                if (lists[i] == list)
                {
                    dotNum = i + 1;
                    break;
                }
            }

            // All ten dots are reset first, so the previously active dot does not stay white.
            List1Color = Color.FromHex("#87cefa");
            List2Color = Color.FromHex("#87cefa");
            List3Color = Color.FromHex("#87cefa");
            List4Color = Color.FromHex("#87cefa");
            List5Color = Color.FromHex("#87cefa");
            List6Color = Color.FromHex("#87cefa");
            List7Color = Color.FromHex("#87cefa");
            List8Color = Color.FromHex("#87cefa");
            List9Color = Color.FromHex("#87cefa");
            List10Color = Color.FromHex("#87cefa");

            // Only positions 1 to 10 have a dot. A list at position 11 or later leaves every dot
            // light blue.
            switch (dotNum)
            {
                case 1:
                    List1Color = Color.FromHex("#FFFFFF");
                    break;
                case 2:
                    List2Color = Color.FromHex("#FFFFFF");
                    break;
                case 3:
                    List3Color = Color.FromHex("#FFFFFF");
                    break;
                case 4:
                    List4Color = Color.FromHex("#FFFFFF");
                    break;
                case 5:
                    List5Color = Color.FromHex("#FFFFFF");
                    break;
                case 6:
                    List6Color = Color.FromHex("#FFFFFF");
                    break;
                case 7:
                    List7Color = Color.FromHex("#FFFFFF");
                    break;
                case 8:
                    List8Color = Color.FromHex("#FFFFFF");
                    break;
                case 9:
                    List9Color = Color.FromHex("#FFFFFF");
                    break;
                case 10:
                    List10Color = Color.FromHex("#FFFFFF");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the first count dots and hides the rest. For example, a count of 3 turns on dots 1
        /// to 3 and leaves 4 to 10 off.
        /// </summary>
        private void SetTitleDots(int count)
        {
            IsList1Active = false;
            IsList2Active = false;
            IsList3Active = false;
            IsList4Active = false;
            IsList5Active = false;
            IsList6Active = false;
            IsList7Active = false;
            IsList8Active = false;
            IsList9Active = false;
            IsList10Active = false;

            switch (count)
            {
                // A single list shows no dots at all, and counts of 0 or above 10 fall to the
                // default branch and leave every dot hidden.
                case 1:
                    IsList1Active = false;
                    break;
                case 2:
                    IsList1Active = true;
                    IsList2Active = true;
                    break;
                case 3:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    break;
                case 4:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    break;
                case 5:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    IsList5Active = true;
                    break;
                case 6:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    IsList5Active = true;
                    IsList6Active = true;
                    break;
                case 7:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    IsList5Active = true;
                    IsList6Active = true;
                    IsList7Active = true;
                    break;
                case 8:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    IsList5Active = true;
                    IsList6Active = true;
                    IsList7Active = true;
                    IsList8Active = true;
                    break;
                case 9:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    IsList5Active = true;
                    IsList6Active = true;
                    IsList7Active = true;
                    IsList8Active = true;
                    IsList9Active = true;
                    break;
                case 10:
                    IsList1Active = true;
                    IsList2Active = true;
                    IsList3Active = true;
                    IsList4Active = true;
                    IsList5Active = true;
                    IsList6Active = true;
                    IsList7Active = true;
                    IsList8Active = true;
                    IsList9Active = true;
                    IsList10Active = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command around the same handler.
        /// </summary>
        public ICommand ShowListsSwipeLeftCommand
        {
            get
            {
                return new Command(ShowListsSwipeLeft);
            }
        }
        /// <summary>
        /// Moves to the list after the active one and wraps from the last list to the first. It
        /// then updates the dots and the session, and reloads through RefreshCommand.
        /// </summary>
        private void ShowListsSwipeLeft()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (App.Session != null)
                {
                    var list = App.SessionGetActiveList();
                    var lists = App.SessionGetActiveLocation(true).Lists;

                    // The search runs from the end, matching on UplistConfigId. If no list
                    // matches, nothing changes.
                    for (int i = lists.Count - 1; i >= 0; i--)
                    {
                        if (lists[i].UplistConfigId == list.UplistConfigId)
                        {
                            // With lists [A, B, C] and B active, C becomes active. With C active,
                            // the else branch wraps round to A.
                            if (i < lists.Count - 1)
                            {
                                var next_list_id = lists[i + 1].UplistConfigId;

                                SetActiveTitleDot(lists[i + 1]);
                                App.SessionSetActiveList(next_list_id);
                                RefreshCommand.Execute(null);
                            }
                            else
                            {
                                var first_list_id = lists[0].UplistConfigId;

                                SetActiveTitleDot(lists[0]);
                                App.SessionSetActiveList(first_list_id);
                                RefreshCommand.Execute(null);
                            }
                            break;
                        }
                    }
                }
            });
        }

        public ICommand ShowListsCommand
        {
            get
            {
                return new Command(CommandShowLists);
            }
        }
        /// <summary>
        /// Shows an action sheet of uppercased list names, but only when the location has more than
        /// one list. The chosen name selects the list that becomes active.
        /// </summary>
        private void CommandShowLists()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (App.Session != null)
                {
                    var source = App.SessionGetActiveLocation(true).Lists;
                    if (source.Count > 1)
                    {
                        var listOnlylistNames = new string[source.Count];

                        for (int i = 0; i < source.Count; i++)
                        {
                            // Names are uppercased for display, so the choice is matched back
                            // below with the same uppercasing.
                            listOnlylistNames[i] = source[i].ListName.ToUpper();
                        }

                        string actionResult = await Shell.Current.DisplayActionSheet(
                            "Choose List", "Cancel", null, listOnlylistNames);

                        // Choosing "Cancel" leaves the active list unchanged. Any other result
                        // that matches no list is also ignored by the null check below.
                        if (actionResult == "Cancel") return;

                        // If two lists have the same name once uppercased, the first of them is
                        // the one that gets selected.
                        var list = source.FirstOrDefault(x => x.ListName.ToUpper() == actionResult);
                        if (list != null)
                        {
                            SetActiveTitleDot(list);
                            App.SessionSetActiveList(list.UplistConfigId);
                            RefreshCommand.Execute(null);
                        }
                    }
                }
            });
        }

        public ICommand ShowListsSwipeRightCommand
        {
            get
            {
                return new Command(ShowListsSwipeRight);
            }
        }
        /// <summary>
        /// Mirror of ShowListsSwipeLeft: moves to the list before the active one and wraps from the
        /// first list to the last.
        /// </summary>
        private void ShowListsSwipeRight()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (App.Session != null)
                {
                    var list = App.SessionGetActiveList();
                    var lists = App.SessionGetActiveLocation(true).Lists;

                    for (int i = 0; i < lists.Count; i++)
                    {
                        if (lists[i].UplistConfigId == list.UplistConfigId)
                        {
                            // With lists [A, B, C] and B active, A becomes active. With A active,
                            // the else branch wraps round to C.
                            if (i > 0)
                            {
                                var next_list_id = lists[i - 1].UplistConfigId;

                                SetActiveTitleDot(lists[i - 1]);
                                App.SessionSetActiveList(next_list_id);
                                RefreshCommand.Execute(null);
                            }
                            else
                            {
                                var last_list_id = lists[lists.Count - 1].UplistConfigId;

                                SetActiveTitleDot(lists[lists.Count - 1]);
                                App.SessionSetActiveList(last_list_id);
                                RefreshCommand.Execute(null);
                            }
                            break;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Reads the active list once, at construction. InitList repeats this work, together with
        /// the location fields, at the start of each data load.
        /// </summary>
        void InitListIdAndServiceTypeId()
        {
            var list = App.SessionGetActiveList();

            if (list != null)
            {
                CurrentListId = list.UplistConfigId;
                CurrentServiceTypeId = list.ServiceTypeId;
            }
            else
                App.Alert("Data Error:023", "Please contact Lordanex", "CLOSE");
        }
        /// <summary>
        /// Listens for tile detail picked elsewhere. The subscriber is this instance, under the
        /// message name "ReportDetailMessage".
        /// </summary>
        void SubscribeMessageCenter()
        {
            MessagingCenter.Subscribe<ReportMessage>(this, "ReportDetailMessage", (message) =>
            {
                // Messages on this channel with any other subject are ignored.
                if (message.Subject == "SelectedDetail")
                {
                    SelectedDataItems = message.Message;
                    SelectedTileName = message.Tile.Name;
                    // A tile whose name contains "TIME" in any letter case shows no result number.
                    // Any other tile shows its CurrResult, so a CurrResult of 12 is shown as "12".
                    if (message.Tile.Name != null)
                        SelectedTileResult = (message.Tile.Name.ToUpper().Contains("TIME")) ? string.Empty : $"{message.Tile.CurrResult}";
                    else
                        SelectedTileResult = string.Empty;
                    // Fills the one or two visit-type labels, and through their setters their
                    // visibility flags.
                    InitVisitType(message.VisitType);
                }
            });
        }
        /// <summary>
        /// Clears the detail panel. Emptying the visit-type names also hides their rows through the
        /// setters.
        /// </summary>
        public void ClearSelectedItems(int? selectedTabIndex)
        {
            SelectedDataItems = new List<DataItem>();
            SelectedTileName = string.Empty;
            SelectedTileResult = string.Empty;
            FirstVisitTypeName = string.Empty;
            SecondVisitTypeName = string.Empty;

            // Passing null, as InitDataCommand does, leaves tile backgrounds as they are.
            if (selectedTabIndex.HasValue)
                ResetTileBackgroundColor(selectedTabIndex.Value);
        }

        /// <summary>
        /// Resets the tiles on every tab except the given one to #F8F8F8. An index of 1 resets the
        /// yesterday and month-to-date tiles but keeps today's highlighting.
        /// </summary>
        void ResetTileBackgroundColor(int index)
        {
            if (index != 0)
                ResetCollection(YesterdayCollection);
            if (index != 1)
                ResetCollection(TodayCollection);
            if (index != 2)
                ResetCollection(MtdCollection);
        }

        /// <summary>
        /// Changes the tile objects in place; the list itself is not replaced.
        /// </summary>
        void ResetCollection(List<RepAccTile> repAccTiles)
        {
            foreach (var item in repAccTiles)
                item.TileBackgroundColor = Color.FromHex("#F8F8F8");
        }
        /// <summary>
        /// Shows at most the first two items, each formatted as "Name (Result)". For example, a
        /// first item named Home with a Result of 5 becomes "Home (5)". Items after the second are
        /// ignored, and an empty list leaves both labels empty.
        /// </summary>
        void InitVisitType(List<DataItem> visitType)
        {
            FirstVisitTypeName = string.Empty;
            SecondVisitTypeName = string.Empty;
            var firstItem = visitType.FirstOrDefault();
            if (firstItem != null)
            {
                if (visitType.Count() == 1)
                    FirstVisitTypeName = $"{firstItem.Name} ({firstItem.Result})";
                else
                {
                    FirstVisitTypeName = $"{firstItem.Name} ({firstItem.Result})";
                    // Skip(1) takes the second item. Its label and row stay empty if that item is
                    // null.
                    var secondItem = visitType.Skip(1).FirstOrDefault();
                    if (secondItem != null)
                        SecondVisitTypeName = $"{secondItem.Name} ({secondItem.Result})";
                }
            }
        }

        /// <summary>
        /// Runs at the start of every load so that the queries use the session's current location,
        /// person and list. This matters after a swipe or pick has changed the active list.
        /// </summary>
        void InitList()
        {
            if (App.Session != null)
            {
                var location = App.SessionGetActiveLocation(true);
                TimeOffSet = location.TimeOffset;
                LocationId = location.LocationId;
                CurrentPersonId = App.Session.PersonId;
                var list = App.SessionGetActiveList();

                if (list != null)
                {
                    CurrentListId = list.UplistConfigId;
                    CurrentServiceTypeId = list.ServiceTypeId;
                }
                else
                    App.Alert("Data Error:024", "Please contact Lordanex", "CLOSE");
            }
            else
                App.Alert("Data Error:049", "Please contact Lordanex", "CLOSE");
        }

        /// <summary>
        /// Forces a fresh fetch for the current tab. It empties the three tab lists, drops the
        /// active list's cache entry, and then runs InitDataCommand.
        /// </summary>
        void ExecuteRefreshCommand()
        {
            // A refresh that arrives while IsRefreshing is set is ignored.
            if (IsRefreshing)
                return;

            // The active list is read from the session here, so a list chosen just before this
            // call is the one whose cache entry is removed.
            var currentList = App.SessionGetActiveList();

            IsRefreshing = true;

            // The refresh runs on the main thread, so these resets are done before the load below
            // starts filling the collections.
            if (YesterdayCollection != null)
                YesterdayCollection = new List<RepAccTile>();

            if (TodayCollection != null)
                TodayCollection = new List<RepAccTile>();

            if (MtdCollection != null)
                MtdCollection = new List<RepAccTile>();

            // Dropping the active list's cached entry forces LoadReportData to fetch from the
            // service instead of replaying memory. When no entry exists, FirstOrDefault yields
            // null and List.Remove(null) just returns false, so the first load for a list passes
            // through harmlessly.
            App.ReportDatas.Remove(App.ReportDatas.Where(i => i.ListId == currentList?.UplistConfigId)?.FirstOrDefault());
            // The tab index is passed as the command parameter. InitDataCommand uses it to decide
            // which report is fetched first.
            InitDataCommand.Execute(ActiveTab);

            IsRefreshing = false;
        }
        /// <summary>
        /// Each read builds a new Command. Its parameter is converted to an int tab index: 0 means
        /// yesterday, 1 means today, and anything else means month-to-date.
        /// </summary>
        public Command InitDataCommand
        {
            get => new Command(async obj =>
                {
                    InitList();
                    // Clears the detail panel before the load, so the panel does not show items
                    // from the previous list or tab.
                    ClearSelectedItems(null);
                    int tabId = Convert.ToInt32(obj);
                    bool isYesterday = (tabId == 0);
                    bool isToday = (tabId == 1);
                    await LoadReportData(isYesterday, isToday);
                });
        }

        /// <summary>
        /// If the cache has an entry for CurrentListId, all three tabs are rebuilt from it.
        /// Otherwise the selected tab is fetched first, the other two are fetched together, and the
        /// results are added to the cache.
        /// </summary>
        private async Task LoadReportData(bool isYesterday, bool isToday)
        {
            if (!IsThereReportDataInMemory())
            {
                YesterdayCollection = new List<RepAccTile>();
                TodayCollection = new List<RepAccTile>();
                MtdCollection = new List<RepAccTile>();

                // Order matters: the first batch shows the selected tab under the busy indicator
                // and sets the last-updated time. The next batch then fills the two tabs the user
                // is not looking at.
                await ProcessReportFirstBatch(isYesterday, isToday);
                await ProcessReportNextBatch(isYesterday, isToday);

                // Caches the *Datas lists that the Init*Report methods have just set, together
                // with LastUpdatedTimeOnly.
                AddReportDataToMemory();
            }
            else
                await LoadDataFromMemory();
        }

        /// <summary>
        /// Fetches the two tabs that ProcessReportFirstBatch did not fetch. For example, today as
        /// the first tab means yesterday and month-to-date here.
        /// </summary>
        async Task ProcessReportNextBatch(bool isYesterday, bool isToday)
        {
            Task<ReportDto> rawYesterdayReportTask;
            Task<ReportDto> rawTodayReportTask;
            Task<ReportDto> rawMtdReportTask;
            var reportTasks = new List<Task>();

            // Each branch starts both fetches before awaiting either of them, so the two requests
            // run at the same time.
            if (isToday)
            {
                GetYesterdayMtdData(out rawYesterdayReportTask, out rawMtdReportTask, reportTasks);
                await ProcessYesterdayMtdData(rawYesterdayReportTask, rawMtdReportTask, reportTasks);
            }
            else if (isYesterday)
            {
                GetTodayMtdData(out rawTodayReportTask, out rawMtdReportTask, reportTasks);
                await ProcessTodayMtdData(rawTodayReportTask, rawMtdReportTask, reportTasks);
            }
            else //isMtd
            {
                GetTodayYesterdayData(out rawYesterdayReportTask, out rawTodayReportTask, reportTasks);
                await ProcessTodayYesterdayData(rawYesterdayReportTask, rawTodayReportTask, reportTasks);
            }
        }
        /// <summary>
        /// The busy overlay covers only the selected tab's fetch; the other two tabs load after the
        /// overlay has closed.
        /// </summary>
        async Task ProcessReportFirstBatch(bool isYesterday, bool isToday)
        {
            App.ShowHideBusy(true, "Processing...");

            await GetInitialReport(isYesterday, isToday);
            // Time is stamped after the fetch, in the location's local time, and is kept as a
            // short time string for both the label and the cache.
            LastUpdatedTimeOnly = DateHelper.ConvertUtcToLocal(DateTime.UtcNow, TimeOffSet).ToShortTimeString();
            LastUpdated = LastUpdatedTimeOnly;

            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// True when App.ReportDatas has at least one entry for CurrentListId.
        /// </summary>
        bool IsThereReportDataInMemory() => App.ReportDatas.Where(i => i.ListId == CurrentListId).Count() > 0;

        /// <summary>
        /// Fetches and shows just the selected tab's report. Any exception, including one from the
        /// fetch or from building the tiles, ends in false, and the tab then keeps whatever it
        /// held.
        /// </summary>
        async Task<bool> GetInitialReport(bool isYesterday, bool isToday)
        {
            try
            {
                var reportTasks = new List<Task>();

                if (isToday)
                {
                    var todayReport = TodayReport();
                    reportTasks.Add(todayReport);
                    // With a single task in the list, WhenAny finishes when that fetch finishes.
                    // By the time .Result is read, the task has already completed.
                    var finishTask = await Task.WhenAny(reportTasks);
                    await InitTodayReport(todayReport.Result);

                    return finishTask.IsCompleted;
                }

                if (isYesterday)
                {
                    var yesterdayReport = YesterdayReport();
                    reportTasks.Add(yesterdayReport);
                    var finishTask = await Task.WhenAny(reportTasks);
                    await InitYesterdayReport(yesterdayReport.Result);
                    return finishTask.IsCompleted;
                }

                else //isMtd
                {
                    var mtdReport = MtdReport();
                    reportTasks.Add(mtdReport);
                    var finishTask = await Task.WhenAny(reportTasks);
                    await InitMtdReport(mtdReport.Result);
                    return finishTask.IsCompleted;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Handles the two fetches in the order they finish: each finished task is matched by
        /// reference, its tiles are built, and it is removed from the list. The loop ends when the
        /// list is empty.
        /// </summary>
        private async Task ProcessTodayYesterdayData(Task<ReportDto> rawYesterdayReportTask, Task<ReportDto> rawTodayReportTask, List<Task> reportTasks)
        {
            while (reportTasks.Count > 0)
            {
                Task finishTask = await Task.WhenAny(reportTasks);
                if (finishTask == rawYesterdayReportTask)
                {
                    await InitYesterdayReport(rawYesterdayReportTask.Result);
                }
                else if (finishTask == rawTodayReportTask)
                {
                    await InitTodayReport(rawTodayReportTask.Result);
                }
                reportTasks.Remove(finishTask);
            }
        }

        /// <summary>
        /// Starts today's fetch and yesterday's fetch, and hands both tasks back through out
        /// parameters. The caller's loop can then tell them apart when they finish.
        /// </summary>
        private void GetTodayYesterdayData(out Task<ReportDto> rawYesterdayReportTask, out Task<ReportDto> rawTodayReportTask, List<Task> reportTasks)
        {
            rawTodayReportTask = TodayReport();
            rawYesterdayReportTask = YesterdayReport();

            reportTasks.Add(rawTodayReportTask);
            reportTasks.Add(rawYesterdayReportTask);
        }
        /// <summary>
        /// Same finish-order loop as ProcessTodayYesterdayData, applied to the today and
        /// month-to-date fetches.
        /// </summary>
        private async Task ProcessTodayMtdData(Task<ReportDto> rawTodayReportTask, Task<ReportDto> rawMtdReportTask, List<Task> reportTasks)
        {
            while (reportTasks.Count > 0)
            {
                Task finishTask = await Task.WhenAny(reportTasks);
                if (finishTask == rawTodayReportTask)
                {
                    await InitTodayReport(rawTodayReportTask.Result);
                }
                else if (finishTask == rawMtdReportTask)
                {
                    await InitMtdReport(rawMtdReportTask.Result);
                }
                reportTasks.Remove(finishTask);
            }
        }
        private void GetTodayMtdData(out Task<ReportDto> rawTodayReportTask, out Task<ReportDto> rawMtdReportTask, List<Task> reportTasks)
        {
            rawTodayReportTask = TodayReport();
            rawMtdReportTask = MtdReport();

            reportTasks.Add(rawTodayReportTask);
            reportTasks.Add(rawMtdReportTask);
        }
        /// <summary>
        /// Same finish-order loop again, applied to the yesterday and month-to-date fetches.
        /// </summary>
        private async Task ProcessYesterdayMtdData(Task<ReportDto> rawYesterdayReportTask, Task<ReportDto> rawMtdReportTask, List<Task> reportTasks)
        {
            while (reportTasks.Count > 0)
            {
                Task finishTask = await Task.WhenAny(reportTasks);
                if (finishTask == rawYesterdayReportTask)
                {
                    await InitYesterdayReport(rawYesterdayReportTask.Result);
                }
                else if (finishTask == rawMtdReportTask)
                {
                    await InitMtdReport(rawMtdReportTask.Result);
                }
                reportTasks.Remove(finishTask);
            }
        }

        private void GetYesterdayMtdData(out Task<ReportDto> rawYesterdayReportTask, out Task<ReportDto> rawMtdReportTask, List<Task> reportTasks)
        {
            rawYesterdayReportTask = YesterdayReport();
            rawMtdReportTask = MtdReport();

            reportTasks.Add(rawYesterdayReportTask);
            reportTasks.Add(rawMtdReportTask);
        }
        /// <summary>
        /// Adds a new cache entry without removing an older one. LoadReportData calls this only
        /// when no entry exists for CurrentListId.
        /// </summary>
        private void AddReportDataToMemory()
        {
            var reportData = new ReportData() { ListId = CurrentListId, YesterdayData = YesterdayDatas, TodayData = TodayDatas, MtdData = MtdDatas, ReportLastUpdated = LastUpdatedTimeOnly };
            App.ReportDatas.Add(reportData);
        }

        /// <summary>
        /// Rebuilds all three tabs from the cached *Datas lists and restores the stored time. Any
        /// exception is swallowed, and the tabs keep whatever had been set before it.
        /// </summary>
        private async Task LoadDataFromMemory()
        {
            try
            {
                // Each query takes the first cache entry for the list. That entry's tile lists are
                // wrapped in a ReportDto and go through the same tile building as a fresh fetch.
                await InitYesterdayReport(CreateReportDto(App.ReportDatas.Where(i => i.ListId == CurrentListId).Select(i => i.YesterdayData).FirstOrDefault()));
                await InitTodayReport(CreateReportDto(App.ReportDatas.Where(i => i.ListId == CurrentListId).Select(i => i.TodayData).FirstOrDefault()));
                await InitMtdReport(CreateReportDto(App.ReportDatas.Where(i => i.ListId == CurrentListId).Select(i => i.MtdData).FirstOrDefault()));
                LastUpdated = App.ReportDatas.Where(i => i.ListId == CurrentListId).Select(i => i.ReportLastUpdated).FirstOrDefault();
            }
            catch { }
        }

        /// <summary>
        /// Wraps cached tiles so that they can go through the same Init*Report path as data from
        /// the service.
        /// </summary>
        private static ReportDto CreateReportDto(List<RepAccTile> tileData) => new ReportDto() { Tiles = tileData };

        /// <summary>
        /// The three report fetches differ only in the date-range code: 2 here for yesterday, 1 for
        /// today and 4 for month-to-date. The same code is stamped onto each tile as DateRangeType.
        /// </summary>
        public async Task<ReportDto> YesterdayReport()
        {
            List<ReportDto> r = await _dataService.Reports(
            LocationId, CurrentListId, CurrentPersonId,
            TimeOffSet, 2,
            "0", "0",
            CurrentServiceTypeId, "2,3",
            -1, -1, -1, -1, -1, -1, -1, -1);
            // A null list from the service becomes an empty ReportDto. An empty list gives null,
            // which AddReportDataToCollection turns into one blank tile.
            return (r != null) ? r.FirstOrDefault() : new ReportDto();
        }
        public async Task<ReportDto> TodayReport()
        {
            List<ReportDto> r = await _dataService.Reports(
            LocationId, CurrentListId, CurrentPersonId,
            TimeOffSet, 1,
            "0", "0",
            CurrentServiceTypeId, "2,3",
            -1, -1, -1, -1, -1, -1, -1, -1);
            return (r != null) ? r.FirstOrDefault() : new ReportDto();
        }
        public async Task<ReportDto> MtdReport()
        {
            List<ReportDto> r = await _dataService.Reports(
            LocationId, CurrentListId, CurrentPersonId,
            TimeOffSet, 4,
            "0", "0",
            CurrentServiceTypeId, "2,3",
            -1, -1, -1, -1, -1, -1, -1, -1);
            return (r != null) ? r.FirstOrDefault() : new ReportDto();
        }
        /// <summary>
        /// Builds the tiles on a worker thread, then assigns both the tile list and the *Datas list
        /// as new lists.
        /// </summary>
        async Task InitYesterdayReport(ReportDto yesterdayReport)
        {
            await Task.Run(() =>
            {
                YesterdayCollection = new List<RepAccTile>();
                var tileData = new List<RepAccTile>();
                var listData = new List<RepAccTile>();

                // tileData is filled here and listData is set to a list of the same tile objects.
                // For a null report, tileData gets one blank tile and listData stays empty.
                AddReportDataToCollection(yesterdayReport, 2, ref tileData, ref listData);

                YesterdayCollection = tileData;
                YesterdayDatas = listData;
            });
        }

        /// <summary>
        /// Same flow as InitYesterdayReport for today's tab, using date-range code 1.
        /// </summary>
        async Task InitTodayReport(ReportDto todayReport)
        {
            await Task.Run(() =>
            {
                TodayCollection.Clear();
                var tileData = new List<RepAccTile>();
                var listData = new List<RepAccTile>();
                AddReportDataToCollection(todayReport, 1, ref tileData, ref listData);

                TodayCollection = tileData;
                TodayDatas = listData;
            });
        }

        /// <summary>
        /// Same flow for the month-to-date tab, using date-range code 4.
        /// </summary>
        async Task InitMtdReport(ReportDto mtdReport)
        {
            await Task.Run(() =>
            {
                MtdCollection.Clear();
                var tileData = new List<RepAccTile>();
                var listData = new List<RepAccTile>();
                AddReportDataToCollection(mtdReport, 4, ref tileData, ref listData);

                MtdCollection = tileData;
                MtdDatas = listData;
            });
        }

        /// <summary>
        /// Copies each tile from the report into a new RepAccTile. The copy gets a derived display
        /// name, recoloured chart items and the given date-range code.
        /// </summary>
        static void AddReportDataToCollection(ReportDto reportDto, int dateRangeType, ref List<RepAccTile> dataCollection, ref List<RepAccTile> listData)
        {
            dataCollection.Clear();
            var listViewData = new List<RepAccTile>();

            // A missing report yields a single blank tile for display and returns before listData
            // is replaced.
            if (reportDto == null)
            {
                dataCollection.Add(AddEmptyTile());
                return;
            }

            foreach (var tile in reportDto.Tiles)
            {
                var t = new RepAccTile()
                {
                    DataTreeId = tile.DataTreeId,
                    ListId = tile.ListId,
                    StatusId = tile.StatusId,
                    Name = GetTileName(tile.Name, tile.Sub, tile.StatusId),
                    IconName = tile.IconName,
                    CurrResult = tile.CurrResult,
                    PrevResult = tile.PrevResult,
                    TileType = tile.TileType,
                    StatusTypeId = tile.StatusTypeId,
                    DataItems = AssignChartColorAndFixTimeTile(tile.DataItems, tile.Name),
                    Sub = tile.Sub,
                    ReportTypeId = tile.ReportTypeId,
                    ComparedToId = tile.ComparedToId,
                    DateRangeType = dateRangeType,
                };

                dataCollection.Add(t);
                listViewData.Add(t);
            }

            // The same tile objects are now in both lists, so changing a tile through one list
            // also changes it in the other.
            listData = listViewData;
        }

        /// <summary>
        /// Chooses the display name by StatusId: 107 gives a fixed label, and 108 uses Sub without
        /// its first two characters. For example, a Sub of "ab Visits" gives " VISITS". 109 uses
        /// the whole Sub, and any other status uses Name, each passed through ToUpperIfNotNull.
        /// </summary>
        static string GetTileName(string name, string sub, int statusId)
        {
            switch (statusId)
            {
                case 107:
                    return "LORDANEX";
                case 108:
                    return sub.Substring(2).ToUpperIfNotNull();
                case 109:
                    return sub.ToUpperIfNotNull();
                default:
                    return name.ToUpperIfNotNull();
            }
        }
        /// <summary>
        /// Placeholder tile with every id and count at zero, empty strings and no data items.
        /// </summary>
        private static RepAccTile AddEmptyTile()
        {
            return new RepAccTile()
            {
                DataTreeId = 0,
                ListId = 0,
                StatusId = 0,
                Name = string.Empty,
                IconName = string.Empty,
                CurrResult = 0,
                PrevResult = 0,
                TileType = 0,
                StatusTypeId = 0,
                DataItems = new List<DataItem>(),
                Sub = string.Empty,
                ReportTypeId = 0,
                ComparedToId = 0,
                DateRangeType = 0
            };
        }
        /// <summary>
        /// Copies each data item, giving it a chart colour based on its position. Items belonging
        /// to a tile whose raw name contains "Time" (case-sensitive) get a ChartTypeId of -1; all
        /// others keep their own.
        /// </summary>
        static List<DataItem> AssignChartColorAndFixTimeTile(List<DataItem> dataItems, string tileName)
        {
            var newDataItems = new List<DataItem>();
            for (int i = 0; i < dataItems.Count(); i++)
            {
                var d = new DataItem()
                {
                    Name = dataItems[i].Name,
                    StatusId = dataItems[i].StatusId,
                    ChartBoxColor = ColorDictionary(i),
                    ChartCount = dataItems[i].ChartCount,
                    ChartDisplayPercent = dataItems[i].ChartDisplayPercent,
                    ChartPercentColor = dataItems[i].ChartPercentColor,
                    ChartStatusName = dataItems[i].ChartStatusName,
                    ChartTypeId = (tileName.Contains("Time")) ? -1 : dataItems[i].ChartTypeId,
                    UseInChart = dataItems[i].UseInChart,
                    LocationId = dataItems[i].LocationId,
                    Percent = dataItems[i].Percent,
                    PrevPercent = dataItems[i].PrevPercent,
                    PrevResult = dataItems[i].PrevResult,
                    Result = dataItems[i].Result,
                    ResultTime = dataItems[i].ResultTime,
                    Sub = dataItems[i].Sub,
                    Value = dataItems[i].Value
                };
                newDataItems.Add(d);
            }

            return newDataItems;
        }
        /// <summary>
        /// Maps chart positions 0 through 11 to fixed colours in a table built on each call. For
        /// example, position 2 gets #FD8D3A.
        /// </summary>
        static Color ColorDictionary(int index)
        {
            Color color = Color.Gray;
            Dictionary<int, Color> dict = new Dictionary<int, Color>()
            {
                {0,Color.FromHex("#1B79BE") },
                {1,Color.FromHex("#9CCBE5") },
                {2,Color.FromHex("#FD8D3A") },
                {3,Color.FromHex("#FCD0A1") },
                {4,Color.FromHex("#58A85A") },
                {5,Color.FromHex("#C6ECBE") },
                {6,Color.FromHex("#C14B48") },
                {7,Color.FromHex("#E6969B") },
                {8,Color.FromHex("#5B54A8") },
                {9,Color.FromHex("#BDBDDD") },
                {10,Color.FromHex("#924682") },
                {11,Color.FromHex("#F199E2") },
            };
            dict.TryGetValue(index, out color);
            return color;
        }
    }
}
