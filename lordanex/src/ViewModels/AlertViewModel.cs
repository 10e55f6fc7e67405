/*
 * Loads the signed-in person's notification audit records for the current server day at the active
 * location. It turns each record into a one-line list row showing the message, local time and
 * delivery channels, then feeds those rows to the search bar. OnAppearing and RefreshCommand both
 * lead into LoadListData, which appends rows to FirstDataCollection and then calls
 * UpdateSearchBarData to snapshot them for searching. SearchText later runs the search command
 * over that collection.
 */
namespace lordanex.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using lordanex.Helpers;
    using lordanex.Helpers.CollectionHelper;
    using lordanex.Models;
    using lordanex.ViewModels;
    using Xamarin.Forms;

    public class AlertViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed as the type filter to MobileNotificationAudit on every load; it starts at 2
        /// unless a binding changes it.
        /// </summary>
        private int _alertTypeId = 2;
        private IDataService _dataService;
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private UserDetail _currentUser;
        private string _searchText;

        public AlertViewModel()
        {
            App.AddPageLoadLog("Alert Page Loaded");
            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            Title = "ALERTS";
            _dataService = new DataRepository();
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            UserDetailData = App.Session.UserDetails;
        }

        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value, "PageHeightRequest");
        }

        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value, "PageWidthRequest");
        }

        public int AlertTypeId
        {
            get => _alertTypeId;
            set => SetProperty(ref _alertTypeId, value, "AlertTypeId");
        }

        public UserDetail CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value, "CurrentUser");
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // SetProperty returns true only when the text actually changed, so setting the
                // same value again does not rerun the search.
                if (SetProperty(ref _searchText, value, "SearchText"))
                {
                    // This uses the PerformSearchDatas object that UpdateSearchBarData replaces
                    // after each load.
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        public Command OnAppearing
        {
            // Each read builds a new Command, so the page binding and ExecuteRefreshCommand each
            // start their own load.
            get
            {
                return new Command(async obj =>
                {
                    await LoadListData();
                });
            }
        }

        public ICommand RefreshCommand => new Command(ExecuteRefreshCommand);

        public Command BackCommand => new Command(obj =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("..");
            });
        });

        /// <summary>
        /// IsRefreshing stops overlapping refreshes. Clearing the collection first matters because
        /// LoadListData only appends rows.
        /// </summary>
        private void ExecuteRefreshCommand()
        {
            if (IsRefreshing)
            {
                return;
            }

            IsRefreshing = true;
            FirstDataCollection.Clear();
            OnAppearing.Execute(null);
            IsRefreshing = false;
        }

        private async Task LoadListData()
        {
            if (App.Session != null)
            {
                // Server time, not device time, picks the day. Month 3 and day 5 give "3-5-"
                // followed by the year, with no zero padding.
                var serverTime = App.GetServerTime();
                var currentLocation = App.SessionGetActiveLocation(false);
                var month = serverTime.Month;
                var day = serverTime.Day;
                var year = serverTime.Year;
                var dateText = month.ToString() + "-" + day.ToString() + "-" + year.ToString();

                // The location, person, day text and AlertTypeId together select the records. A
                // null result leaves the list and search bar data untouched.
                var mobNotf = await _dataService.MobileNotificationAudit(currentLocation.LocationId, App.Session.PersonId, dateText, AlertTypeId);
                if (mobNotf != null)
                {
                    // Ordering uses the UTC DateCreated values, newest first, before each is
                    // converted to local time below.
                    foreach (var x in mobNotf.OrderByDescending(x => x.DateCreated))
                    {
                        // Only a message with exactly one comma is cut down to its trimmed,
                        // title-cased second part. Messages with no comma or several commas keep
                        // their text.
                        var splitdatas = x.Message.Split(',');
                        if (splitdatas.Count() == 2)
                        {
                            x.Message = DataHelper.ToTitleCase(splitdatas[1].Trim());
                        }

                        // Builds a channel label such as "( Push Text )" when push and SMS are
                        // both set, or "( )" when none are.
                        x.SendMethod = "( ";
                        if (x.IsPush)
                        {
                            x.SendMethod += "Push ";
                        }

                        if (x.IsSms)
                        {
                            x.SendMethod += "Text ";
                        }

                        if (x.IsEmail)
                        {
                            x.SendMethod += "Email ";
                        }

                        x.SendMethod += ")";

                        // A muted notification replaces the whole label with "(Muted)" and is
                        // marked as not notified, whatever channels were flagged.
                        if (x.NotificationMute)
                        {
                            x.SendMethod = "(Muted)";
                            x.WasNotified = false;
                        }
                        else
                        {
                            x.WasNotified = true;
                        }

                        // Converted with the active location's offset, so the shown time follows
                        // the location rather than the device.
                        x.DateCreated = DateHelper.ConvertUtcToLocal(x.DateCreated, currentLocation.TimeOffset);
                        // The row text joins the message, local time and channel label with
                        // spaces, and the record itself is kept on the row.
                        var displaymess = $"{x.Message} {x.DateCreated} {x.SendMethod}";

                        RepListView replistview = new RepListView
                        {
                            Id = x.Id,
                            FriendlyName = displaymess,
                            IsAvatarEnabled = false,
                            IsRowNum = false,
                            MobileNotifAuditDto = x
                        };
                        FirstDataCollection.Add(replistview);
                    }

                    UpdateSearchBarData();
                }
            }
            else
            {
                // Raised only when there is no session, and nothing is loaded in that case.
                App.Alert("Data Error:aaa", "Please contact Lordanex", "CLOSE");
            }
        }

        /// <summary>
        /// Rebuilds all search-related state from whatever FirstDataCollection holds at this
        /// moment.
        /// </summary>
        private void UpdateSearchBarData()
        {
            if (App.Session != null)
            {
                // True when any row's Id matches the signed-in user's detail Id.
                var iscurrentuser = FirstDataCollection.Where(i => i.Id == App.Session.UserDetails.Id).Count() > 0;
                // ToList copies the current rows, so the search keeps this load's original list
                // even after FirstDataCollection is cleared for a refresh.
                PerformSearchDatas = new PerformSearchData
                {
                    OriginalRepListDatas = FirstDataCollection.ToList()
                };

                SearchBarData = new SearchBarView
                {
                    TagName = "alert",
                    DisplayName = "alert",
                    AvailableCount = FirstDataCollection.Count(),
                    IsCurrentUserPresent = iscurrentuser,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType
                };

                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = iscurrentuser
                };

                UserDetailData = App.Session.UserDetails;
            }
            else
            {
                App.Alert("Data Error:049", "Please contact Lordanex", "CLOSE");
            }
        }
    }
}
