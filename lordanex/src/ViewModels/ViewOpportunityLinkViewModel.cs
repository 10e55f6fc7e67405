/*
 * Shows scheduled opportunity events and links a chosen one to a rep's status entry. OnAppearing
 * reads a RepStatusDto from App.TempData and the active list's OppApptTypeId. It then fetches
 * appointments for the status date, with a location, list and person scope chosen from the session
 * role and that type. Tapping a row asks for confirmation, calls ScheduledOppLink with the event
 * id and the entry's ListHistoryId, shows a toast with the result and navigates home. App.TempData
 * must hold the RepStatusDto before the page appears, because the tap handler reads
 * CurrentRepStatusDto.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class ViewOpportunityLinkViewModel : BaseViewModel
    {
        private ObservableRangeCollection<CustomerApptDto> _eventCollection;

        public ObservableRangeCollection<CustomerApptDto> EventCollection
        {
            get => _eventCollection;
            set => SetProperty(ref _eventCollection, value);
        }

        private IDataService _dataService;

        public ViewOpportunityLinkViewModel()
        {
            App.AddPageLoadLog("ViewOpportunityLink Page Loaded");

            EventCollection = new ObservableRangeCollection<CustomerApptDto>();

            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            _dataService = new DataRepository();
        }

        private double _pageHeightRequest;
        private double _pageWidthRequest;

        public double PageHeightRequest
        {
            get => _pageHeightRequest;
            set => SetProperty(ref _pageHeightRequest, value);
        }

        public double PageWidthRequest
        {
            get => _pageWidthRequest;
            set => SetProperty(ref _pageWidthRequest, value);
        }

        public Command OnAppearing => new Command(async () =>
        {
            App.ShowHideBusy(true, "Loading...");
            var currentLocation = App.SessionGetActiveLocation();
            var currentList = App.SessionGetActiveList();
            CurrentRepStatusDto = App.TempData as RepStatusDto;
            OppApptTypeId = currentList.OppApptTypeId;
            var getCustomerApptDto = new GetCustomerApptDto
            {
                ListHistoryDate = CurrentRepStatusDto.StatusDateLocal.Date.ToString(),
                AddDays = 1,
                EventTypeId = (int)AppConstants.EventOpportunityType.ScheduledOpportunities
            };

            var tempEventCollection = new List<CustomerApptDto>();
            // Roles numbered 5 or below always query with listId and personId of 0, whatever the
            // list's OppApptTypeId.
            if (App.Session.RoleId <= 5)
            {
                tempEventCollection = await GetCustomerApptList(getCustomerApptDto, App.Session.CurrentLocationId, 0, 0);
            }
            else
            {
                // Type 4 passes only the location, type 3 adds the current list, and type 2 adds
                // the current person as well.
                switch (OppApptTypeId)
                {
                    case 4:
                        tempEventCollection = await GetCustomerApptList(getCustomerApptDto, App.Session.CurrentLocationId, 0, 0);
                        break;
                    case 3:
                        tempEventCollection = await GetCustomerApptList(getCustomerApptDto, App.Session.CurrentLocationId, App.Session.CurrentListId, 0);
                        break;
                    case 2:
                        tempEventCollection = await GetCustomerApptList(getCustomerApptDto, App.Session.CurrentLocationId, App.Session.CurrentListId, App.Session.PersonId);
                        break;
                    // Any other type value uses the same narrowest scope as type 2: location, list
                    // and person.
                    default:
                        tempEventCollection = await GetCustomerApptList(getCustomerApptDto, App.Session.CurrentLocationId, App.Session.CurrentListId, App.Session.PersonId);
                        break;
                }
            }


            // The same collection instance is cleared and refilled on every appearance, so the
            // binding keeps its source and earlier results are not duplicated.
            EventCollection.Clear();
            foreach (var item in tempEventCollection)
            {
                EventCollection.Add(item);

            }
            App.ShowHideBusy(false, string.Empty);
        });

        public Command OnDisappearing => new Command(async () => { await System.Threading.Tasks.Task.Delay(1); });

        private int _oppApptTypeId;
        private RepStatusDto _currentRepStatusDto;
        private CustomerApptDto _selectedRow;

        public int OppApptTypeId
        {
            get => _oppApptTypeId;
            set => SetProperty(ref _oppApptTypeId, value);
        }

        public RepStatusDto CurrentRepStatusDto
        {
            get => _currentRepStatusDto;
            set => SetProperty(ref _currentRepStatusDto, value);
        }

        public CustomerApptDto SelectedRow
        {
            get => _selectedRow;
            set => SetProperty(ref _selectedRow, value);
        }

        public Command BackCommand => new Command(obj =>
        {
            // Navigation is posted to the main thread, and ".." goes back one level in the Shell
            // stack.
            Device.BeginInvokeOnMainThread(async () => { await Shell.Current.GoToAsync(".."); });
        });

        public ICommand RowTapCommand => new Command<CustomerApptDto>(SelectedRowCommand);

        /// <summary>
        /// The busy indicator is shown before the confirmation dialog. Choosing CANCEL only hides
        /// it and leaves the user on the page.
        /// </summary>
        private async void SelectedRowCommand(CustomerApptDto customerApptDto)
        {
            App.ShowHideBusy(true, "Processing...");
            var currentLocation = App.SessionGetActiveLocation();
            var result = await Shell.Current.DisplayAlert("Confirm", "Link Scheduled Opportunity " +
                  customerApptDto.Header2 + " with last return?", "OKAY", "CANCEL");
            if (result)
            {
                var scheduledLinkResult = await ScheduledOppLink(customerApptDto.ScheduleEventId,
                    App.Session.CurrentListId, CurrentRepStatusDto.ListHistoryId,
                    currentLocation.TimeOffset);
                if (scheduledLinkResult)
                {
                    App.Toast("Event linked successfully", AppConstants.TypeOfToast.Info,"top", 3);
                }
                else
                {
                    App.Toast("Sorry, problem linking event", AppConstants.TypeOfToast.Error, "bottom", 10);
                }
                // The app returns home after the link attempt, whether it succeeded or failed.
                Device.BeginInvokeOnMainThread(async () => { await Shell.Current.GoToAsync("///home"); });
            }
            App.ShowHideBusy(false, "Processing...");
        }

        /// <summary>
        /// Passes its arguments unchanged to the data service.
        /// </summary>
        public async Task<List<CustomerApptDto>> GetCustomerApptList(GetCustomerApptDto getCustomerApptDto, int locationId, int listId, int personId)
        {
            return await _dataService.GetCustomerApptList(getCustomerApptDto, locationId, listId, personId);
        }

        public async Task<bool> ScheduledOppLink(int id, int listId, int historyId, int timeOffset)
        {
            // Adds an empty string as the first argument and the session's current location id;
            // the other ids come from the caller.
            return await _dataService.ScheduledOppLink(string.Empty, id, App.Session.CurrentLocationId, listId, historyId, timeOffset);
        }
    }
}
