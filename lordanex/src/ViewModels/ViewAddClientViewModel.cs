/*
 * Backs the add-client page for the rep passed in through App.TempData. The constructor collects
 * the active list's bookmarkable options of opportunity types 1 and 2 and looks up the rep's user
 * card. SelectCommand records the chosen option and dims the others, and GoCommand turns that
 * choice into an AddRepOppDto sent through the data service. The data-service call and DTO values
 * depend on whether the rep is bookmarked and, for bookmarked reps on a sales list, on the rep's
 * status; success goes home, and failure shows a toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using lordanex.Models;
using lordanex.Views;
using Xamarin.Forms; // removes need for Xamarin.Forms prefix

namespace lordanex.ViewModels
{
    public class ViewAddClientViewModel : BaseViewModel
    {
        #region Public Properties

        private IDataService _dataService;

        /// <summary>
        /// Filled once by the constructor; a plain List raises no change events, so items added
        /// later would not reach the view.
        /// </summary>
        public IList<RemoveOptionsDto> AddClientOptions
        {
            get;
            set;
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

        private RemoveOptionsDto _selectedOption;
        public RemoveOptionsDto SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value);
        }

        private UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        private RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get => _selectedRep;
            set => SetProperty(ref _selectedRep, value);
        }

        private RepStatusDto _currentRepStatusDto;
        public RepStatusDto CurrentRepStatusDto
        {
            get => _currentRepStatusDto;
            set => SetProperty(ref _currentRepStatusDto, value);
        }

        /// <summary>
        /// Starts false and is turned on only by SelectCommand, which keeps the Go action off until
        /// SelectedOption has been set.
        /// </summary>
        private bool _isGoEnabled;
        public bool IsGoEnabled
        {
            get => _isGoEnabled;
            set => SetProperty(ref _isGoEnabled, value);
        }
        #endregion

        public ViewAddClientViewModel()
        {

            App.AddPageLoadLog("AddClientView Page Loaded");

            App.ShowHideBusy(true, "Loading...");

            Title = "ADD CLIENT";

            AddClientOptions = new List<RemoveOptionsDto>();
          
            _dataService = new DataRepository();

            PageHalfWidth = ScreenWidth / 2;
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;

            CurrentRepStatusDto = new RepStatusDto();

            var list = App.SessionGetActiveList();

            // A missing list or tree leaves AddClientOptions empty, so the page shows no options.
            if (list != null)
            {
                if (list.Tree != null)
                {
                    foreach (var item in list.Tree.RemoveOptions)
                    {
                        // Keeps only options whose opportunity type is 1 or 2 and that are
                        // bookmarkable, in tree order.
                        if (item.OpportunityTypeId == 1 || item.OpportunityTypeId == 2)
                        {
                            if (item.IsBookMarkable)
                            {
                                AddClientOptions.Add(item);
                            }
                        }
                    }
                }
            }

            // App.TempData must hold a RepListView here; the direct cast throws
            // InvalidCastException for any other type.
            SelectedRep = (RepListView)App.TempData;

            // Must run after SelectedRep is assigned, because the lookup matches reps on
            // SelectedRep.Id.
            UpdateCurrentUserDetails();

            App.ShowHideBusy(false, "");
        }

        #region Commands

        public Command SelectCommand
        {
            // The parameter must be a RemoveOptionsDto from AddClientOptions; every option is
            // dimmed to 0.5 and the chosen one is set back to 1, so only the current choice shows
            // at full opacity.
            get => new Command<object>((object obj) =>
            {
                SelectedOption = obj as RemoveOptionsDto;

                IsGoEnabled = true;

                foreach (var item in AddClientOptions)
                {
                    item.ButtonOpacity = 0.5;
                }

                SelectedOption.ButtonOpacity = 1;


            }
            );
        }

        public Command BackCommand
        {
            get => new Command<object>((object obj) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // ".." pops one level off the Shell stack, back to the page that opened this
                    // one.
                    await Shell.Current.GoToAsync("..");
                });
            }
            );
        }

        public ICommand GoCommand
        {
            get => new Command<RepListView>(CommandOkButton);
        }

        private async void CommandOkButton(RepListView targetManager)
        {
            App.ShowHideBusy(true, "Processing...");

            var result = false;



            var activeList = App.SessionGetActiveList();
            var location = App.SessionGetActiveLocation(false);


            var isSalesList = (activeList.ServiceTypeId == 1);


            // Rep status is fetched before either DTO is built, because GetGraceMin and
            // GetHoldPosition read CurrentRepStatusDto and the bookmarked path posts to its
            // PersonId.
            CurrentRepStatusDto = await _dataService.RepStatus(SelectedRep.Id, App.Session.CurrentListId, 0, location.TimeOffset);

            // A rep that is not bookmarked goes through AddDownListClient with the list's bottom
            // grace period and HoldPosition -1; a bookmarked rep goes through ListAddRepOpp with
            // the values built by CreateNewAddRepDto.
            if (!SelectedRep.IsBookmark)
            {
                // ServiceTypeCategoryId copies the list's ServiceTypeId here, and StatusDate is
                // DateTime.MinValue, whereas the bookmarked path uses 1 and App.GetServerTime().
                var dto = new AddRepOppDto()
                {
                    ServiceTypeCategoryId = activeList.ServiceTypeId,
                    LocationId = activeList.LocationId,
                    ServiceTypeId = activeList.ServiceTypeId,
                    StatusId = SelectedOption.StatusId,
                    GraceMin = activeList.ReturnGracePeriodBottom,
                    TimeOffset = activeList.TimeOffset,
                    IsJumpList = activeList.IsJumpList,
                    StatusDate = DateTime.MinValue,
                    PrMin = 0,
                    PrSec = 0,
                    UpdatedBy = App.Session.FriendlyName,
                    LeapFrogTypeId = SelectedOption.LeapFrogTypeId,
                    HoldPosition = -1,
                    OpportunityTypeId = SelectedOption.OpportunityTypeId
                };

                result = await _dataService.AddDownListClient(dto, App.Session.CurrentListId, CurrentUser.Id);
            }
            else
            {
                var dataDto = CreateNewAddRepDto(SelectedOption, location, activeList);

                // Adjustment for add client in sales list
                if (isSalesList)
                {
                    // Rep statuses other than 12 and 13 keep the selected option's own StatusId.
                    if (SelectedRep.StatusId == 12) // add out up
                    {
                        dataDto.StatusId = 43; // restore to up list
                    }
                    else if (SelectedRep.StatusId == 13) // add out down
                    {
                        dataDto.StatusId = 44; // restore to down
                    }
                }

                result = await _dataService.ListAddRepOpp(dataDto, App.Session.CurrentListId, CurrentRepStatusDto.PersonId);
            }

            // On success the page leaves for the absolute home route; on failure the user stays
            // here with the selection intact and can press Go again.
            if (result)
            {
                App.ShowHideBusy(false, "Processing...");

                await Shell.Current.GoToAsync("///home");
            }
            else
            {
                App.Toast("Problem adding client", AppConstants.TypeOfToast.Error, "bottom", 10);

                App.ShowHideBusy(false, "Processing...");
            }

            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// Sets ServiceTypeCategoryId to 1, and sets IsTrueOpportunity and IsAddClient, none of
        /// which the non-bookmarked DTO sets. Grace and hold come from the helpers below, which
        /// read CurrentRepStatusDto, so the status must be fetched first.
        /// </summary>
        private AddRepOppDto CreateNewAddRepDto(RemoveOptionsDto selectedRemoveOption, Location location, List list)
        {
            return new AddRepOppDto
            {
                ServiceTypeCategoryId = 1,
                StatusId = selectedRemoveOption.StatusId,
                LocationId = location.LocationId,
                ServiceTypeId = list.ServiceTypeId,
                GraceMin = GetGraceMin(list),
                TimeOffset = location.TimeOffset,
                IsJumpList = list.IsJumpList,
                StatusDate = App.GetServerTime(),
                PrMin = 0,
                PrSec = 0,
                UpdatedBy = App.Session.FriendlyName,
                LeapFrogTypeId = selectedRemoveOption.LeapFrogTypeId,
                IsTrueOpportunity = true,
                OpportunityTypeId = selectedRemoveOption.OpportunityTypeId,
                HoldPosition = GetHoldPosition(list, selectedRemoveOption),
                IsAddClient = true
            };
        }


        /// <summary>
        /// A rep at index 0 gets the list's top grace period, and any other index gets the bottom
        /// one; for example, RepIndex 0 returns ReturnGracePeriodTop and RepIndex 3 returns
        /// ReturnGracePeriodBottom.
        /// </summary>
        private int GetGraceMin(List list)
        {
            if(CurrentRepStatusDto.RepIndex != 0)
            {
                return list.ReturnGracePeriodBottom;
            }

            return list.ReturnGracePeriodTop;
        }

        /// <summary>
        /// PreviousLeapFrog holds the rep's current index, and FutureLeapFrog holds it only when
        /// the index equals the list's RepsOnPoint; every other case returns -1. For example, with
        /// RepsOnPoint 2, a future leapfrog at index 2 returns 2 and at index 4 returns -1.
        /// </summary>
        private int GetHoldPosition(List list, RemoveOptionsDto selectedRemoveOption)
        {
            if (selectedRemoveOption.LeapFrogTypeId == (int)Defaults.Status.LeapFrogType.PreviousLeapFrog) // general
            {
                return CurrentRepStatusDto.RepIndex;
            }
            else if (selectedRemoveOption.LeapFrogTypeId == (int)Defaults.Status.LeapFrogType.FutureLeapFrog) // house
            {
                if (list.RepsOnPoint == CurrentRepStatusDto.RepIndex) // on point only
                {
                    return CurrentRepStatusDto.RepIndex;
                }
            }
            return -1;
        }

        private void UpdateCurrentUserDetails()
        {
            // A location with no match throws a NullReferenceException; a rep missing from it
            // has no card to show.
            var user = App.Session.Locations.Where(i => i.LocationId == App.SessionGetActiveLocation(false).LocationId)
                .Select(i => i.Reps).FirstOrDefault().Where(i => i.PersonId == SelectedRep.Id).FirstOrDefault()?.UserCard;
            // With no matching rep, CurrentUser keeps its previous value, null on a fresh page,
            // and GoCommand's non-bookmarked path reads CurrentUser.Id.
            if (user == null) return;

            // The active location's name is stamped on the card before it is published, so the
            // page shows where the rep is being added.
            user.LocationName = App.SessionGetActiveLocation(false).Name;

            CurrentUser = user;
        }
        #endregion
    }
}
