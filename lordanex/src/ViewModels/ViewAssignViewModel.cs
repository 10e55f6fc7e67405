/*
 * Runs the screen for assigning, reassigning or unassigning the row handed over in App.TempData to
 * a finance rep. The constructor reads that row into SelectedRep and sets IsButtonUnAssign from
 * its FinanceLockType and FinanceTurnToId. InitDataCommand then fetches the finance reps for the
 * active list and fills FirstDataCollection. What it adds depends on that mode and on the list's
 * assign type, auto-reassign and blind-assign settings, and it may add a wait-queue row with Id
 * -1. Loading also sets IsGoBack and IsReAssign, which OkButtonCommand reads to build an
 * AdvanceFinanceDto and pick one of three data-service calls before it navigates to the home
 * route.
 */
using System;
using System.Collections.Generic;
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
    public class ViewAssignViewModel : BaseViewModel
    {
        /// <summary>
        /// Created as a DataRepository in the constructor; every server call on this screen goes
        /// through it.
        /// </summary>
        IDataService _dataService;
        /// <summary>
        /// Rows offered for choosing, rebuilt on each load. Id -1 marks the wait-queue row and -2
        /// the read-only "currently in wait queue" row. The first row's Id is also the target for
        /// auto assign.
        /// </summary>
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        private UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get { return _currentUser; }
            set { SetProperty(ref _currentUser, value); }
        }

        private RepListView _selectedRow;
        public RepListView SelectedRow
        {
            get { return _selectedRow; }
            set { SetProperty(ref _selectedRow, value); }
        }

        /// <summary>
        /// Set once from App.TempData in the constructor. Its FinanceLockType (0 unassigned, 1
        /// assigned), Id and ListHistoryId drive both loading and the OK action.
        /// </summary>
        private RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get { return _selectedRep; }
            set { SetProperty(ref _selectedRep, value); }
        }

        private string _okButtonLabel;
        public string OkButtonLabel
        {
            get { return _okButtonLabel; }
            set { SetProperty(ref _okButtonLabel, value); }
        }

        /// <summary>
        /// True only when SelectedRep has FinanceLockType 1 and a nonzero FinanceTurnToId; it sends
        /// InitFinanceRepList down the unassign branches.
        /// </summary>
        private bool _isButtonUnAssign;
        public bool IsButtonUnAssign
        {
            get { return _isButtonUnAssign; }
            set { SetProperty(ref _isButtonUnAssign, value); }
        }

        /// <summary>
        /// Set only when an assigned entry meets an empty rep list; the OK button then just pops
        /// the page.
        /// </summary>
        private bool _isGoBack;
        public bool IsGoBack
        {
            get { return _isGoBack; }
            set { SetProperty(ref _isGoBack, value); }
        }

        /// <summary>
        /// Set once the user confirms the unassign prompt; the OK button then uses
        /// UnAssignReAssignRepFromLinkMobile instead of the assign calls.
        /// </summary>
        private bool _isReAssign;
        public bool IsReAssign
        {
            get { return _isReAssign; }
            set { SetProperty(ref _isReAssign, value); }
        }

        private string _searchText;
        /// <summary>
        /// The search bar's text: filters the rows shown.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // SetProperty returns true only when the text actually changes, so the search runs
                // once per new value. It runs against the current rows and uses the
                // PerformSearchDatas that UpdateSearchBarData builds at the end of each load.
                if (SetProperty(ref _searchText, value))
                {
                    PerformSearchDatas.SearchString = _searchText;
                    PerformSearchDatas.CurrentReplListData = FirstDataCollection;
                    PerformSearchCommand.Execute(PerformSearchDatas);
                }
            }
        }

        private bool _isRepsVisible;
        public bool IsRepsVisible
        {
            get { return _isRepsVisible; }
            set { SetProperty(ref _isRepsVisible, value); }
        }

        /// <summary>
        /// Posts to the main thread so the Shell navigation runs on the UI thread; ".." pops one
        /// page.
        /// </summary>
        public Command BackCommand => new Command(obj =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("..");
            });
        });

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// A new Command is built on each read. The bound row, which can be null when nothing was
        /// tapped, arrives as targetRep.
        /// </summary>
        public ICommand OkButtonCommand => new Command<RepListView>(CommandOkButton);

        /// <summary>
        /// In go-back mode it only pops the page. Otherwise it needs the active list's
        /// LinkFinListId. In assign mode, FinanceLockType 0 adds to the waiter list and 1
        /// reassigns. In reassign mode it unassigns and reassigns. Each path ends on the home
        /// route.
        /// </summary>
        private async void CommandOkButton(RepListView targetRep)
        {
            if (IsGoBack)
            {
                await Shell.Current.GoToAsync("..");
            }
            else
            {
                var linkFinListId = App.SessionGetActiveList().LinkFinListId;
                // Without a linked finance list there is no destination, so the tap does nothing;
                // this check also protects the (int) cast in CreateNewFinanceDto.
                if (linkFinListId != null)
                {
                    var advanceFinanceDto = CreateNewFinanceDto(linkFinListId);

                    if (!IsReAssign)
                    {
                        // Example: no row tapped, a single row with Id 5 and AssignTypeId 1, so
                        // IsSingleRepAndAutoAssign holds. With AssignTypeId 2 none of the three
                        // checks hold and nothing is sent.
                        if (IsFinanceRepsPresent(targetRep) || IsAddGuestToWait(targetRep) ||
                            IsSingleRepAndAutoAssign(targetRep))
                        {
                            if (IsSelectedRepNotAssigned())
                            {
                                await DataServiceCallWaiterListAdd(targetRep, advanceFinanceDto);
                            }
                            else if (IsSelectedRepAssigned())
                            {
                                await DataServiceCallReAssignSales(targetRep, advanceFinanceDto);
                            }

                            // Reached even when FinanceLockType is neither 0 nor 1, in which case
                            // no call was made before navigating.
                            await LoadQueuePage();
                        }
                    }
                    else
                    {
                        if (IsFinanceRepsPresent(targetRep) || IsAddGuestToWait(targetRep) ||
                            IsSingleRepAndAutoReAssign(targetRep))
                        {
                            await DataServiceCallUnAssignReAssignRep(targetRep, advanceFinanceDto);
                            await LoadQueuePage();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The third service argument is the target: 0 for the wait queue, the tapped row's Id, or
        /// the first row's Id. A tapped row that is not -1 passes both the second and third checks,
        /// so the auto branch is only reached when nothing was tapped.
        /// </summary>
        private async Task DataServiceCallUnAssignReAssignRep(RepListView targetRep, AdvanceFinanceDto advanceFinanceDto)
        {
            // Shown before and hidden after the awaited call, so the overlay covers the whole
            // server round trip.
            App.ShowHideBusy(true, "Processing...");

            if (IsAddGuestToWait(targetRep))
            {
                await _dataService.UnAssignReAssignRepFromLinkMobile(advanceFinanceDto, App.SessionGetActiveList().UplistConfigId, 0, SelectedRep.ListHistoryId);

            }
            else if (IsFinanceRepsPresent(targetRep))
            {
                await _dataService.UnAssignReAssignRepFromLinkMobile(advanceFinanceDto, App.SessionGetActiveList().UplistConfigId, targetRep.Id, SelectedRep.ListHistoryId);
            }
            else if (IsSingleRepAndAutoReAssign(targetRep))
            {
                await _dataService.UnAssignReAssignRepFromLinkMobile(advanceFinanceDto, App.SessionGetActiveList().UplistConfigId, GetTopAvailableRepId(), SelectedRep.ListHistoryId);
            }
            
            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// Sends SelectedRep.Id as the source and the chosen target. The three checks cannot
        /// overlap for a tapped row, so their order only matters when targetRep is null, where only
        /// the wait-queue or auto branch can match.
        /// </summary>
        private async Task DataServiceCallReAssignSales(RepListView targetRep, AdvanceFinanceDto advanceFinanceDto)
        {
            App.ShowHideBusy(true, "Processing...");

            if (IsFinanceRepsPresent(targetRep))
            {
                 await _dataService.ReAssignSalesWaiterToFinance(advanceFinanceDto,
                    App.SessionGetActiveList().UplistConfigId, SelectedRep.Id,
                    targetRep.Id);
            }
            else if (IsAddGuestToWait(targetRep))
            {
                await _dataService.ReAssignSalesWaiterToFinance(advanceFinanceDto,
                    App.SessionGetActiveList().UplistConfigId, SelectedRep.Id,
                    0);
            }
            else if (IsSingleRepAndAutoAssign(targetRep))
            {
                await _dataService.ReAssignSalesWaiterToFinance(advanceFinanceDto,
                    App.SessionGetActiveList().UplistConfigId, SelectedRep.Id,
                    GetTopAvailableRepId());
            }
            App.ShowHideBusy(false, "Processing...");

        }

        /// <summary>
        /// Same target selection as the reassign call, but adds the unassigned entry to the waiter
        /// list.
        /// </summary>
        private async Task DataServiceCallWaiterListAdd(RepListView targetRep, AdvanceFinanceDto advanceFinanceDto)
        {
            App.ShowHideBusy(true, "Processing...");

            if (IsFinanceRepsPresent(targetRep))
            {
                await _dataService.WaiterListAdd(advanceFinanceDto,
                    App.SessionGetActiveList().UplistConfigId, SelectedRep.Id,
                    targetRep.Id);
            }
            else if (IsAddGuestToWait(targetRep))
            {
                await _dataService.WaiterListAdd(advanceFinanceDto,
                    App.SessionGetActiveList().UplistConfigId, SelectedRep.Id,
                    0);
            }
            else if (IsSingleRepAndAutoAssign(targetRep))
            {
                await _dataService.WaiterListAdd(advanceFinanceDto,
                    App.SessionGetActiveList().UplistConfigId, SelectedRep.Id,
                    GetTopAvailableRepId());
            }

            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// Collects location, list and session values plus the selected entry's ListHistoryId and
        /// name. linkFinanceListId is cast to int, so callers must pass a non-null value, as
        /// CommandOkButton does.
        /// </summary>
        private AdvanceFinanceDto CreateNewFinanceDto(int? linkFinanceListId)
        {
            return new AdvanceFinanceDto
            {
                advFinTypeId = App.SessionGetActiveLocation().AdvFinTypeId,
                assignTypeId = App.SessionGetActiveList().AssignTypeId,
                isFinanceAutoAssign = App.SessionGetActiveList().IsFinanceAutoAssign,
                currentUserId = App.Session.UserDetails.Id,
                currentUserName = App.Session.UserDetails.FriendlyName,
                currentUserRoleId = App.Session.RoleId,
                fromListHistoryId = SelectedRep.ListHistoryId,
                FromPersonFriendlyName = SelectedRep.FriendlyName,
                ipAddress = App.Session.Cell,
                locationId = App.SessionGetActiveLocation().LocationId,
                timeOffset = App.SessionGetActiveLocation().TimeOffset,
                toListId = (int) linkFinanceListId
            };
        }

        /// <summary>
        /// Returns the first row's Id, or 0 when the collection is empty. In auto-assign and
        /// auto-reassign modes the collection holds only the top rep, so that rep is the target.
        /// </summary>
        private int GetTopAvailableRepId()
        {
            return FirstDataCollection.Select(i => i.Id).FirstOrDefault();
        }

        /// <summary>
        /// Together with the next check this splits FinanceLockType into 1 and 0; any other value
        /// satisfies neither.
        /// </summary>
        private bool IsSelectedRepAssigned()
        {
            return SelectedRep.FinanceLockType == 1;
        }

        private bool IsSelectedRepNotAssigned()
        {
            return SelectedRep.FinanceLockType == 0;
        }

        /// <summary>
        /// True when the tapped row is the wait queue, or when nothing was tapped and the only row
        /// is the wait queue. Example: rows [-1] with no tap gives true; rows [4, -1] with no tap
        /// gives false.
        /// </summary>
        private bool IsAddGuestToWait(RepListView targetRep)
        {
            return (targetRep == null && FirstDataCollection.Count() == 1 && FirstDataCollection.Select(i => i.Id).FirstOrDefault() == -1) || (targetRep != null && targetRep.Id == -1);
        }

        // ReSharper disable once MemberCanBeMadeStatic.Global
        private static bool IsFinanceRepsPresent(RepListView targetRep)
        {
            // Any tapped row other than the wait queue counts, including the -2 placeholder. That
            // placeholder only appears in go-back mode, where the OK button never reaches this
            // check.
            return targetRep != null && targetRep.Id != -1;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the inner group reads (no tap, one row, Id not -1)
        /// or (tapped row with Id not -1). The whole group is then gated on AssignTypeId 1.
        /// </summary>
        public bool IsSingleRepAndAutoAssign(RepListView targetRep)
        {
            // App.SessionGetActiveList().AssignTypeId == 1 = Auto Assign
            return (targetRep == null && FirstDataCollection.Count() == 1 && FirstDataCollection.Select(i => i.Id).FirstOrDefault() != -1 || (targetRep != null && targetRep.Id != -1)) && App.SessionGetActiveList().AssignTypeId == 1;
        }

        /// <summary>
        /// Same row test as IsSingleRepAndAutoAssign, but gated on the list's IsAutoReAssign
        /// instead of its assign type.
        /// </summary>
        public bool IsSingleRepAndAutoReAssign(RepListView targetRep)
        {
            return (targetRep == null && FirstDataCollection.Count() == 1 && FirstDataCollection.Select(i => i.Id).FirstOrDefault() != -1 || (targetRep != null && targetRep.Id != -1)) && App.SessionGetActiveList().IsAutoReAssign == true;
        }

        // ReSharper disable once MemberCanBeMadeStatic.Local
        private static async Task LoadQueuePage()
        {
            await Shell.Current.GoToAsync("///home"); 
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ViewAssignViewModel()
        {
            App.ShowHideBusy(true, "Loading...");
            App.AddPageLoadLog("ViewAssignView Page Loaded");


            Title = "ASSIGN";
            _dataService = new DataRepository();
            FirstDataCollection = new ObservableRangeCollection<RepListView>();
            RefreshCommand = new Command(ExecuteRefreshCommand);
            SelectedRep = (RepListView)App.TempData;
            IsButtonUnAssign = IsSelectedRepAssigned() && SelectedRepHasFinanceTurnToId();
            UpdateCurrentUserDetails();
            App.ShowHideBusy(false, string.Empty);

        }

        /// <summary>
        /// Bound by the view to start the first load; RefreshCommand calls the same loader.
        /// </summary>
        public Command InitDataCommand => new Command(async () => await LoadListData());

        private async Task LoadListData()
        {
            List<RepSelectDto> rawFinanceRepsData = await _dataService.FinanceReps(App.SessionGetActiveList().UplistConfigId);

            await InitFinanceRepList(rawFinanceRepsData);
        }

        /// <summary>
        /// An empty rep list in assign mode offers the wait queue or a go-back placeholder, and in
        /// unassign mode asks for confirmation first. A non-empty list is shaped by the list flags.
        /// Label, IsGoBack and IsRepsVisible are reset before the branches may change them.
        /// </summary>
        private async Task InitFinanceRepList(List<RepSelectDto> rawFinanceRepsData)
        {
            FirstDataCollection.Clear();

            OkButtonLabel = "CONFIRM ASSIGN";
            IsGoBack = false;
            IsRepsVisible = true;

            // After the alert, a null result is treated as an empty list by IsListOfRepsEmpty, so
            // the wait-queue handling still runs.
            if (rawFinanceRepsData == null)
            {
                App.Alert("Data Error:033", "Please contact Lordanex", "CLOSE");
            }

            if (IsListOfRepsEmpty(rawFinanceRepsData))
            {
                //Available Reps not found
                if (!IsButtonUnAssign)
                {
                    AddDataOnAssignNoRepsAvail();
                }
                else
                {
                    await AddDataOnUnAssignNoRepsAvail();
                }
            }
            else
            {
                InitFinanceFlags(out var isAutoReAssign, out var isFinanceAutoAssign, out var isFinanceMultipleAssign, out var isBlindAssign);

                //Available Reps (count > 0) found
                if (!IsButtonUnAssign)
                {
                    AddDataOnAssignRepsAvail(rawFinanceRepsData, isFinanceAutoAssign, isFinanceMultipleAssign, isBlindAssign);

                }
                else
                {
                    await AddDataOnUnAssignRepsAvail(rawFinanceRepsData, isAutoReAssign);
                }
            }

            // Runs after the rows are final, so the search baseline and AvailableCount match what
            // is shown.
            UpdateSearchBarData(FirstDataCollection, "assign", "assign");
        }

        /// <summary>
        /// AssignTypeId 1 gives auto assign and 3 gives multiple assign. Any other value leaves
        /// both false, and the plain full list is shown.
        /// </summary>
        private static void InitFinanceFlags(out bool isAutoReAssign, out bool isFinanceAutoAssign, out bool isFinanceMultipleAssign, out bool isBlindAssign)
        {
            isAutoReAssign = App.SessionGetActiveList().IsAutoReAssign == true;
            isFinanceAutoAssign = App.SessionGetActiveList().AssignTypeId == 1;
            isFinanceMultipleAssign = App.SessionGetActiveList().AssignTypeId == 3;
            isBlindAssign = App.SessionGetActiveList().IsFinanceBlindAssign;
        }

        /// <summary>
        /// Acts only for an assigned entry. Confirming switches to reassign mode and offers either
        /// just the top rep (auto reassign) or every rep plus the wait queue. Cancelling pops the
        /// page.
        /// </summary>
        private async Task AddDataOnUnAssignRepsAvail(List<RepSelectDto> rawFinanceRepsData, bool isAutoReAssign)
        {
            if (IsSelectedRepAssigned())
            {
                bool resultReFinance = await Shell.Current.DisplayAlert("Confirm", "Are you sure you want to UNASSIGN " + SelectedRep.FinanceTurnToFriendlyName + " from " + SelectedRep.FriendlyName + " ?", "OKAY", "CANCEL");
                if (resultReFinance)
                {
                    OkButtonLabel = "CONFIRM REASSIGN";
                    IsReAssign = true;

                    if (isAutoReAssign)
                    {
                        FirstDataCollection.Add(AddTopRepToReplistView(rawFinanceRepsData));
                    }
                    else
                    {
                        foreach (var dto in rawFinanceRepsData)
                        {
                            FirstDataCollection.Add(AddRepListToRepListView(dto));
                        }

                        FirstDataCollection.Add(AddWaitQueueAsRep(-1, "Wait Queue", "Guest will be sent to wait queue"));
                    }
                }
                else
                {
                    await Shell.Current.GoToAsync("..");
                }
            }
        }

        /// <summary>
        /// Only FinanceLockType 0 or 1 gets rows. Auto assign shows just the top rep and hides the
        /// list when blind. Multiple assign appends the wait-queue row after all reps, and other
        /// types list all reps with no wait queue.
        /// </summary>
        private void AddDataOnAssignRepsAvail(List<RepSelectDto> rawFinanceRepsData, bool isFinanceAutoAssign,
            bool isFinanceMultipleAssign, bool isBlindAssign)
        {
            if (IsSelectedRepNotAssigned() || IsSelectedRepAssigned())
            {
                if (isFinanceAutoAssign)
                {
                    FirstDataCollection.Add(AddTopRepToReplistView(rawFinanceRepsData));

                    if (isBlindAssign)
                    {
                        IsRepsVisible = false;
                    }
                }
                else
                {
                    if (isFinanceMultipleAssign)
                    {
                        foreach (var dto in rawFinanceRepsData)
                        {
                            FirstDataCollection.Add(AddRepListToRepListView(dto));
                        }

                        FirstDataCollection.Add(AddWaitQueueAsRep(-1, "Wait Queue",
                            "Guest will be sent to wait queue"));
                    }
                    else
                    {
                        foreach (var dto in rawFinanceRepsData)
                        {
                            FirstDataCollection.Add(AddRepListToRepListView(dto));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With no reps to offer, a confirmed unassign can only send the guest to the wait queue.
        /// </summary>
        private async Task AddDataOnUnAssignNoRepsAvail()
        {
            if (IsSelectedRepAssigned())
            {
                bool resultReFinance = await Shell.Current.DisplayAlert("Confirm", "Are you sure you want to UNASSIGN " + SelectedRep.FinanceTurnToFriendlyName + " from " + SelectedRep.FriendlyName + " ?", "OKAY", "CANCEL");
                if (resultReFinance)
                {
                    OkButtonLabel = "CONFIRM REASSIGN";
                    IsReAssign = true;

                    FirstDataCollection.Add(AddWaitQueueAsRep(-1, "Wait Queue",
                        "Guest will be sent to wait queue"));
                }
                else
                {
                    await Shell.Current.GoToAsync("..");
                }
            }
        }

        /// <summary>
        /// An unassigned entry may go to the wait queue. An assigned one gets the -2 placeholder,
        /// and the OK button turns into a plain back action.
        /// </summary>
        private void AddDataOnAssignNoRepsAvail()
        {
            if (IsSelectedRepNotAssigned())
            {
                FirstDataCollection.Add(AddWaitQueueAsRep(-1, "Wait Queue", "Guest will be sent to wait queue"));

            }
            else if (IsSelectedRepAssigned())
            {
                OkButtonLabel = "GO BACK";
                IsGoBack = true;

                FirstDataCollection.Add(AddWaitQueueAsRep(-2, string.Empty, "Guest is currently in wait queue"));

            }
        }

        /// <summary>
        /// Null and empty are handled alike, which is how the null case from the service still gets
        /// the wait-queue rows.
        /// </summary>
        private static bool IsListOfRepsEmpty(List<RepSelectDto> rawFinanceRepsData)
        {
            return rawFinanceRepsData == null || rawFinanceRepsData.Count == 0;
        }

        /// <summary>
        /// Takes the first projected item, so the service's order decides the top rep; it returns
        /// null for an empty list. Unlike AddRepListToRepListView it also copies AvatarIndex.
        /// </summary>
        private static RepListView AddTopRepToReplistView(List<RepSelectDto> rawFinanceRepsData)
        {
            return rawFinanceRepsData.Select(dto => new RepListView
            {
                Id = dto.PersonId,
                FriendlyName = dto.FriendlyName,
                IsRowNum = false,
                IsAvatarEnabled = true,
                AvatarLink = dto.PersonId.ToAvatarLink(dto.AvatarIndex),
                AvatarIndex = dto.AvatarIndex

            }).FirstOrDefault();
        }

        private static RepListView AddRepListToRepListView(RepSelectDto dto)
        {
            return new RepListView
            {
                Id = dto.PersonId,
                FriendlyName = dto.FriendlyName,
                IsRowNum = false,
                IsAvatarEnabled = true,
                AvatarLink = dto.PersonId.ToAvatarLink(dto.AvatarIndex)

            };
        }

        /// <summary>
        /// A non-rep row with no avatar; the -1 id is what IsAddGuestToWait and
        /// IsFinanceRepsPresent look for.
        /// </summary>
        private static RepListView AddWaitQueueAsRep(int id, string friendlyName, string description)
        {
            return new RepListView
            {
                Id = id,
                FriendlyName = friendlyName,
                Description = description,
                IsRowNum = false,
                IsAvatarEnabled = false

            };
        }

        private bool SelectedRepHasFinanceTurnToId()
        {
            return SelectedRep.FinanceTurnToId != 0;
        }

        /// <summary>
        /// Finds the selected entry's user card among the active location's reps in the session,
        /// then stamps the location's name on it before exposing it as CurrentUser.
        /// </summary>
        private void UpdateCurrentUserDetails()
        {
            var userCard = App.Session.Locations.Where(i => i.LocationId == App.SessionGetActiveLocation().LocationId).Select(i => i.Reps).FirstOrDefault().Where(i => i.PersonId == SelectedRep.Id).FirstOrDefault()?.UserCard;
            // A salesperson missing from the session's reps has no card to show.
            if (userCard == null) return;
            userCard.LocationName = App.SessionGetActiveLocation().Name;
            CurrentUser = userCard;
        }

        /// <summary>
        /// Both name arguments are "assign" here. IsCurrentUserPresent is true when any row's Id
        /// equals the signed-in user's Id.
        /// </summary>
        private void UpdateSearchBarData(ObservableRangeCollection<RepListView> DataCollection, string activeListViewName, string displayName)
        {
            if (App.Session != null)
            {
                var currentUserQuery = DataCollection.Where(i => i.Id == App.Session.UserDetails.Id).ToList();
                var isCurrentUserPresent = currentUserQuery.Count > 0;

                PerformSearchDatas = new PerformSearchData
                {
                    OriginalRepListDatas = DataCollection.ToList()
                };

                SearchBarData = new SearchBarView
                {
                    TagName = activeListViewName,
                    DisplayName = displayName,
                    AvailableCount = DataCollection.Count(),
                    IsCurrentUserPresent = isCurrentUserPresent,
                    CurrentUserAvatarType = App.Session.UserDetails.AvatarType
                };
                SearchBarInfoData = new SearchBarInfo
                {
                    FriendlyName = App.Session.UserDetails.FriendlyName,
                    IsCurrentUserPresent = isCurrentUserPresent
                };
                UserDetailData = App.Session.UserDetails;
            }
            else
            {
                App.Alert("Data Error:034", "Please contact Lordanex", "CLOSE");

            }
        }

        async void ExecuteRefreshCommand()
        {

            // The reload is awaited, so the flags below are reset only after it finishes.
            IsBusy = true;
            // A refresh that arrives while one is running is dropped.
            if (IsRefreshing) return;

            IsRefreshing = true;

            // The rows disappear immediately while the reload is pending; InitFinanceRepList
            // clears again before refilling.
            FirstDataCollection.Clear();

            await LoadListData();


            IsRefreshing = false;

            IsBusy = false;

        }
    }
}
