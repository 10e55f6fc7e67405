/*
 * Lists the active staff of the session's current location so a message can be sent to one of
 * them. InitDataCommand loads the staff through the data service and maps each record to a
 * RepListView row in FirstDataCollection. It then rebuilds the search bar state that the base view
 * model uses for filtering. Typing into SearchText or tapping the avatar runs the base
 * PerformSearchCommand over the collection. Selecting a row stores it in App.TempData and
 * navigates to the message send page, whose view model reads it back; RefreshCommand clears the
 * rows and repeats the load.
 */
using lordanex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using lordanex.Models;
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;

namespace lordanex.ViewModels
{
    public class MessageLegacyViewModel : BaseViewModel
    {
        #region Private Variables
        IDataService _dataService;
        #endregion

        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        #region Properties

        private double _pageHeightRequest;
        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set { SetProperty(ref _pageHeightRequest, value); }
        }

        private double _pageWidthRequest;
        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set { SetProperty(ref _pageWidthRequest, value); }
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                // The search runs only when SetProperty returns true, and it writes the text and
                // FirstDataCollection into the PerformSearchDatas instance that
                // UpdateSearchBarData replaces after each load.
                if (SetProperty(ref _searchText, value))
                {
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        #endregion

        /// <summary>
        /// The constructor only prepares an empty collection and the refresh command; no staff are
        /// fetched until InitDataCommand runs.
        /// </summary>
        public MessageLegacyViewModel()
        {
            App.AddPageLoadLog("MessageLegacyView Page Loaded");

            App.ShowHideBusy(true, "Loading...");
            Title = "MESSAGE CENTER";
            IsBusy = true;
            _dataService = new DataRepository();

            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            RefreshCommand = new Command(ExecuteRefreshCommand);

            IsBusy = false;

            PageHeightRequest = ScreenHeight - 100;
            PageWidthRequest = ScreenWidth;

            App.ShowHideBusy(false, "Loading...");
        }

        public ICommand RefreshCommand { get; }

        #region Command Methods

        public override ICommand AvatarClickCommand
        {
            get
            {
                return new Command<object>(
                    execute: (data) =>
                    {
                        SearchBarInfo searchBarInfo = data as SearchBarInfo;
                        // The view filters on the user's own name only when the loaded list
                        // contains that user, as flagged by UpdateSearchBarData; setting
                        // SearchText then starts the search through its setter.
                        if (searchBarInfo != null && searchBarInfo.IsCurrentUserPresent)
                        {
                            SearchText = searchBarInfo.FriendlyName;
                        }
                    }
                );
            }
        }

        public ICommand MessageSendCommand
        {
            get
            {
                return new Command<RepListView>(MessageSend);
            }
        }

        public Command InitDataCommand
        {
            get
            {
                return new Command
                (
                    execute: async () =>
                    {
                        await LoadListData();                     
                    }
                );
            }
        }

        async Task LoadListData()
        {

            // Without a session there is no location to query, so an alert is shown and the
            // collection is left untouched.
            if (App.Session != null)
            {
                // Fetches staff for the session's current location with role id 3, active only,
                // and the app's avatar path index, then rebuilds the rows from the result.
                InitDataFromRaw(await Staff(App.Session.CurrentLocationId, 3, true, App.ServerAvatarIndex));                
            }
            else
            {
                App.Alert("Data Error:049", "Please contact Lordanex", "CLOSE");
            }
        }

        void InitDataFromRaw(List<StaffModel> staffList)
        {

            // Clearing first keeps repeated loads from appending duplicate rows.
            FirstDataCollection.Clear();

            foreach (var staff in staffList)
            {
                // Only the id, name, avatar link, avatar index and cell number come from the staff
                // record; the turn-to, finance and status fields are set to empty or zero.
                var staffDataForList = new RepListView()
                {
                    Id = staff.PersonId,
                    FriendlyName = staff.FriendlyName,
                    Description = string.Empty,
                    AvatarLink = staff.Avitar,
                    IsAvatarEnabled = true,
                    AvatarIndex = DataHelper.AssignTempAvatarIndex(staff.Avitar),
                    TurnToAvatarIndex = 0,
                    FinanceTurnToAvatarIndex = 0,
                    StatusId = 0,
                    TurnToFriendlyName = string.Empty,
                    TurnToAvatarLink = string.Empty,
                    FinanceTurnToFriendlyName = string.Empty,
                    FinanceTurnToAvatarLink = string.Empty,
                    StatusIcon = string.Empty,
                    IsRowNum = false,
                    MobileNumber = staff.Cell
                };

                FirstDataCollection.Add(staffDataForList);
            }
            UpdateSearchBarData();
        }

        void ExecuteRefreshCommand()
        {
            IsBusy = true;

            // The IsRefreshing flag keeps a second refresh from starting a load while one is
            // marked in progress.
            if (IsRefreshing)
                return;
            IsRefreshing = true;
            FirstDataCollection.Clear();

            InitDataCommand.Execute(null);

            IsRefreshing = false;
            IsBusy = false;
        }

        #endregion

        private async Task<List<StaffModel>> Staff(int locationId, int roleId, bool isActive, int imagePathIndex)
        {
            // Wraps the service call in the busy flag and message so the page shows a loading
            // state for the length of the fetch.
            IsBusy = true;
            BusyMessage = "Loading...";
            var staffList = await _dataService.Staff(locationId, roleId, isActive, imagePathIndex);

            BusyMessage = string.Empty;
            IsBusy = false;
            return staffList;
        }

        private void UpdateSearchBarData()
        {
            if (App.Session != null)
            {
                // True when any row's Id equals the logged-in user's Id; for example, 12 rows with
                // one match give a count of 1, so the flag is true.
                bool isCurrentUserPresent = FirstDataCollection.Where(i => i.Id == App.Session.UserDetails.Id).Count() > 0;
                //Overwrite base view model
                PerformSearchDatas = new PerformSearchData
                {
                    OriginalRepListDatas = FirstDataCollection.ToList(),
                };

                //update Xaml
                SearchBarData = new SearchBarView
                {
                    TagName = "msgcenter",
                    DisplayName = "staff",
                    AvailableCount = FirstDataCollection.Count,
                    IsCurrentUserPresent = isCurrentUserPresent,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType
                };

                // SearchBarInfoData pairs the user's name with the presence flag, the two fields
                // AvatarClickCommand reads from its SearchBarInfo argument.
                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = isCurrentUserPresent
                };

                UserDetailData = App.Session.UserDetails;
            }
            else
            {
                App.Alert("Data Error:050", "Please contact Lordanex", "CLOSE");
            }
        }

        async void MessageSend(RepListView repListView)
        {
            // App.TempData is the hand-off to MessageSendViewModel, which casts it back to
            // RepListView in its constructor; the flyout is closed before navigating to the
            // messagesend route.
            App.TempData = repListView;

            Shell.Current.FlyoutIsPresented = false;

            await Shell.Current.GoToAsync("messagesend");
        }
    }
}
