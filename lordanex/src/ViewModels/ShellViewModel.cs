/*
 * Builds the menu of lists for the active location, along with flags for drive, message centre,
 * multiple locations, the bell and the staff label. The constructor builds the menu once when the
 * session is authenticated and has an active list. It then subscribes to UserInterfaceTaskMessage,
 * so later shell-menu or active-list messages either refresh the bell or rebuild the menu. Both
 * builders clear ShellModelList, mark each list active by comparing its id with
 * App.SelectedListId, add one item per list through CreateMenuItem, then run InitSecurity and
 * InitStaffMenuTitle. App.SelectedListId is the shared state: the SelectedMenuItem setter writes
 * it and the builders read it.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.ViewModels
{
    public class ShellViewModel : BaseViewModel
    {
        #region Property Members
        /// <summary>
        /// Backs SelectedMenuItem; its Id is copied into App.SelectedListId whenever it is set.
        /// </summary>
        private Models.ShellModel _selectedMenuItem;
        private bool _isNotificationMute;
        /// <summary>
        /// Starts true; any shell-menu or active-list message turns it off, and nothing in this
        /// class turns it back on.
        /// </summary>
        private bool _isLoginEnabled = true;
        private string _defaultListName;
        private string _staffMenuText;
        private bool _isDriveVisible;
        private bool _isDriveViewVisible;
        private bool _isMultipleLocation;
        /// <summary>
        /// Both menu builders set this to a fixed 120 (20 * 6), whatever the number of lists.
        /// </summary>
        private double _shellHeight;
        private Models.UserDetail _currentUser;
        private string _friendlyName;
        private string _locationName;
        private bool _isMsgCtrV1;
        private bool _isMsgCtrV2;
        /// <summary>
        /// Starts true and is cleared once an authenticated session is seen, either in the
        /// constructor or in ReInitShellMenu.
        /// </summary>
        private bool _isShowLoading = true;
        #endregion

        #region Public Properties
        /// <summary>
        /// Menu items, one ShellModel per list of the active location; each build clears and
        /// refills it.
        /// </summary>
        public Helpers.CollectionHelper.ObservableRangeCollection<Models.ShellModel> ShellModelList { get; set; }
        public Models.ShellModel SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            // Writing App.SelectedListId makes the chosen item the one marked active by the next
            // InitShellMenu or ReInitShellMenu, both of which compare each list's UplistConfigId
            // with it.
            set
            {
                SetProperty(ref _selectedMenuItem, value);
                App.SelectedListId = _selectedMenuItem.Id;
            }
        }
        public bool IsNotificationMute
        {
            get { return _isNotificationMute; }
            set { SetProperty(ref _isNotificationMute, value); }
        }
        public bool IsLoginEnabled
        {
            get { return _isLoginEnabled; }
            set { SetProperty(ref _isLoginEnabled, value); }
        }
        public string DefaultListName
        {
            get { return _defaultListName; }
            set { SetProperty(ref _defaultListName, value); }
        }
        public string StaffMenuText
        {
            get { return _staffMenuText; }
            set { SetProperty(ref _staffMenuText, value); }
        }
        public bool IsDriveVisible
        {
            get { return _isDriveVisible; }
            set { SetProperty(ref _isDriveVisible, value); }
        }
        public bool IsDriveViewVisible
        {
            get { return _isDriveViewVisible; }
            set { SetProperty(ref _isDriveViewVisible, value); }
        }
        public bool IsMultipleLocation
        {
            get { return _isMultipleLocation; }
            set { SetProperty(ref _isMultipleLocation, value); }
        }

        public double ShellHeight
        {
            get { return _shellHeight; }
            set { SetProperty(ref _shellHeight, value); }
        }

        public Models.UserDetail CurrentUser
        {
            get { return _currentUser; }
            set { SetProperty(ref _currentUser, value); }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { SetProperty(ref _friendlyName, value); }
        }

        public string LocationName
        {
            get { return _locationName; }
            set { SetProperty(ref _locationName, value); }
        }

        public bool IsMsgCtrV1
        {
            get { return _isMsgCtrV1; }
            set { SetProperty(ref _isMsgCtrV1, value); }
        }

        public bool IsMsgCtrV2
        {
            get { return _isMsgCtrV2; }
            set { SetProperty(ref _isMsgCtrV2, value); }
        }

        public bool IsShowLoading
        {
            get { return _isShowLoading; }
            set { SetProperty(ref _isShowLoading, value); }
        }

        /// <summary>
        /// Each read creates a new Command; when run, it closes the flyout first and then navigates
        /// to the alertpage route, both on the main thread.
        /// </summary>
        public Command AlertsCommand => new Command(() =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Shell.Current.FlyoutIsPresented = false;
                await Shell.Current.GoToAsync("alertpage");
            });
        });
        #endregion

        #region Constructor
        /// <summary>
        /// Shows the busy overlay and builds the menu only when a session exists, is authenticated
        /// and has an active list; otherwise the list stays empty until a later message triggers
        /// ReInitShellMenu.
        /// </summary>
        public ShellViewModel()
        {
            App.AddPageLoadLog("ShellView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            IsShowLoading = true;
            ShellModelList = new Helpers.CollectionHelper.ObservableRangeCollection<Models.ShellModel>();
            Title = "Home";
            if (App.Session != null)
            {
                if (App.Session.IsAuthenticated)
                {
                    IsShowLoading = false;
                    // The default list name is shown upper-cased, e.g. a list named Sales becomes
                    // SALES; an empty name leaves DefaultListName unset.
                    var activeList = App.SessionGetActiveList();
                    if (activeList != null)
                    {
                        if (!string.IsNullOrEmpty(activeList.ListName))
                        {
                            DefaultListName = activeList.ListName.ToUpper();
                        }
                        InitShellMenu();
                    }
                }
            }

            // Only the two task names checked below act; a message with any other task name is
            // ignored.
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, nameof(UserInterfaceTaskMessage),
                    (message) =>
                    {
                        if (message.InterfaceTask == "ShellMenuUpdate" || message.InterfaceTask == "ActiveListChanged")
                        {
                            IsLoginEnabled = false;

                            // An UpdateBellIcon message refreshes only the mute flag; any other
                            // message text on these tasks rebuilds the whole menu.
                            if (message.Message == "UpdateBellIcon")
                            {
                                ReInitBellIcon();
                            }
                            else
                            {
                                // The rebuild is queued on the main thread, which it does not block,
                                // after a one second delay on every launch after the first.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!VersionTracking.IsFirstLaunchEver)
                                    {
                                        await System.Threading.Tasks.Task.Delay(1000);
                                    }

                                    ReInitShellMenu();
                                });
                            }
                        }

                    });

            // Hides the overlay shown at the start; rebuilds queued later by messages do not touch
            // it.
            App.ShowHideBusy(false, "Loading...");
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Derives the visibility flags from the session and the active location.
        /// IsMultipleLocation is true if there is more than one location or, failing that, more
        /// than one location list: 1 location with 2 lists gives true, and 1 location with 1 list
        /// gives false.
        /// </summary>
        private void InitSecurity()
        {
            IsMultipleLocation = false;

            if (App.Session != null)
            {
                if (App.Session.Locations != null)
                {
                    IsMultipleLocation = App.Session.Locations.Count > 1;
                }

                if (App.Session.LocationLists != null)
                {
                    if (!IsMultipleLocation)
                    {
                        IsMultipleLocation = App.Session.LocationLists.Count > 1;
                    }
                }

                // Floor-only users never get the drive view, and their drive entry follows the
                // active location's IsLiveDriveActive; every other role gets the drive view and no
                // drive entry.
                if (App.Session.RoleId == (int)AppConstants.UserRoles.FloorOnly)
                {
                    IsDriveViewVisible = false;
                    var location = App.SessionGetActiveLocation(false);
                    IsDriveVisible = location.IsLiveDriveActive;
                }
                else
                {
                    IsDriveVisible = false;
                    IsDriveViewVisible = true;
                }
            }

            // Exactly one of IsMsgCtrV1 and IsMsgCtrV2 ends up true: V2 for a location with
            // IsBetaMsgCtr set, V1 otherwise.
            var currentLocation = App.SessionGetActiveLocation(false);
            IsMsgCtrV1 = !currentLocation.IsBetaMsgCtr;
            IsMsgCtrV2 = !IsMsgCtrV1;
        }

        /// <summary>
        /// Role id 5 gets the STAFF &amp; LOCKS label and every other role gets STAFF. It reads
        /// App.Session without a null check, so both callers run it only inside their own session
        /// checks.
        /// </summary>
        private void InitStaffMenuTitle()
        {
            StaffMenuText = App.Session.RoleId == 5 ? "STAFF & LOCKS" : "STAFF";
        }

        /// <summary>
        /// Reads the session reference on the calling thread, then sets the flag on the main
        /// thread; a null NotificationMute counts as not muted.
        /// </summary>
        private void ReInitBellIcon()
        {
            var session = App.Session;
            Device.BeginInvokeOnMainThread(() =>
            {
                IsNotificationMute = session.NotificationMute.GetValueOrDefault();
            });
        }

        /// <summary>
        /// Rebuilds the menu after a shell-menu or active-list message. Unlike InitShellMenu, it
        /// picks no default list and leaves the session's active list alone; it keeps
        /// App.SelectedListId as it is and calls App.IsAssignDesktop for each list.
        /// </summary>
        private void ReInitShellMenu()
        {
            if (App.Session != null && App.Session.Locations != null)
            {
                // As in the constructor, an authenticated session ends the loading state.
                IsShowLoading = !App.Session.IsAuthenticated;
                var currentLocation = App.SessionGetActiveLocation(false);
                if (currentLocation != null)
                {
                    if (currentLocation.Lists != null)
                    {
                        var currentLists = currentLocation.Lists;
                        if (App.Session.UserDetails != null)
                        {
                            CurrentUser = App.Session.UserDetails;
                        }

                        if (ShellModelList != null)
                        {
                            ShellModelList.Clear();
                        }

                        ShellHeight = 20 * 6;

                        // With SelectedListId 7, for example, the list with id 7 is marked active
                        // and every other list inactive before its item is created.
                        foreach (var i in currentLists)
                        {
                            i.IsActive = i.UplistConfigId == App.SelectedListId;
                            App.IsAssignDesktop(i.UplistConfigId);
                            CreateMenuItem(i);
                        }

                        InitSecurity();
                    }
                    else
                    {
                        App.Alert("Data Error:017", "Please contact Lordanex");
                    }
                }

                // Runs whenever the session has locations, even if no active location was found.
                InitStaffMenuTitle();
            }
            else
            {
                App.Alert("Data Error:026", "Please contact Lordanex");
            }
        }

        /// <summary>
        /// First build of the menu, called from the constructor, where App.SessionInit supplies the
        /// active location. If no list is selected yet (App.SelectedListId is 0), the user's
        /// default assigned list is chosen when it is among this location's lists; e.g. a default
        /// id of 42 that is present sets SelectedListId to 42.
        /// </summary>
        private void InitShellMenu()
        {
            var session = App.Session;
            if (session != null)
            {
                if (App.Session.Locations != null)
                {
                    IsNotificationMute = session.NotificationMute.GetValueOrDefault();
                    var activeLocation = App.SessionInit();

                    if (activeLocation != null)
                    {
                        if (App.Session.UserDetails != null)
                        {
                            CurrentUser = App.Session.UserDetails;
                        }

                        // Clears before the lists check, so a location whose Lists is null leaves
                        // an empty menu.
                        ShellModelList.Clear();
                        if (activeLocation.Lists != null)
                        {
                            var currentLists = activeLocation.Lists;
                            ShellHeight = 20 * 6;

                            if (App.SelectedListId == 0)
                            {
                                int defaultListId = App.SessionGetDefaultAssignedListId();
                                var assignDefaultList = activeLocation.Lists.FirstOrDefault(x => x.UplistConfigId == defaultListId);
                                if (assignDefaultList != null)
                                {
                                    App.SelectedListId = assignDefaultList.UplistConfigId;
                                }
                            }

                            foreach (var i in currentLists)
                            {
                                if (i.UplistConfigId == App.SelectedListId)
                                {
                                    i.IsActive = true;
                                }
                                else
                                {
                                    i.IsActive = false;
                                }
                                CreateMenuItem(i);
                            }

                            // After the menu is built, the session's active list is synced. A
                            // CurrentListId of zero or below falls back to the default assigned
                            // list, and is left unchanged if that list is not in this location;
                            // any other value is set again as it is.
                            if (App.Session != null)
                            {
                                if (App.Session.CurrentListId <= 0)
                                {
                                    int defaultListId = App.SessionGetDefaultAssignedListId();
                                    var assignDefaultList = currentLists.FirstOrDefault(x => x.UplistConfigId == defaultListId);
                                    if (assignDefaultList != null)
                                    {
                                        App.SessionSetActiveList(assignDefaultList.UplistConfigId);
                                    }
                                }
                                else
                                {
                                    App.SessionSetActiveList(App.Session.CurrentListId);
                                }
                            }
                            InitSecurity();
                        }
                    }
                    // Runs whenever the session has locations, even if SessionInit returned no
                    // active location.
                    InitStaffMenuTitle();
                }
            }
        }

        /// <summary>
        /// Adds one ShellModel for a list and picks its icon glyph by ServiceTypeId: types 2, 3 and
        /// 7 each have their own glyph, and every other type, unknown ones included, uses the glyph
        /// of type 1. The item text is the list name upper-cased.
        /// </summary>
        private void CreateMenuItem(List listDto)
        {
            switch (listDto.ServiceTypeId)
            {
                case 1:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                case 2:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE970",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                case 3:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE92E",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                case 4:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                // Types 5 and 9 do not copy IsActive, so IsSelected keeps the ShellModel default
                // even for the selected list.
                case 5:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId
                    });
                    break;
                case 6:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                case 7:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE928",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                case 8:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
                case 9:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId
                    });
                    break;
                default:
                    ShellModelList.Add(new Models.ShellModel()
                    {
                        Id = listDto.UplistConfigId,
                        Text = listDto.ListName.ToUpper(),
                        IconName = "\uE954",
                        GuidelineId = listDto.GuidelineId,
                        IsSelected = listDto.IsActive
                    });
                    break;
            }
        }
        #endregion
    }
}
