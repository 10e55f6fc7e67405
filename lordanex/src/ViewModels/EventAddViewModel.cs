/*
 * Backs the add and edit event page: the event arrives through App.TempData as a CustomerApptDto,
 * and a PersonId of null or 0 marks it as new. SaveUpdateCommand validates the phone and name
 * fields, builds a fresh CustomerApptDto from the edited values and session ids, and calls
 * EventAdd or EventUpdate on the data service. Cancel and back go to the home route when the event
 * is the first record and otherwise one page back; a successful save also returns one page back
 * after a pause.
 */
using lordanex.Helpers;
using lordanex.Helpers.CollectionHelper;
using lordanex.Models;
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public class EventAddViewModel : BaseViewModel
    {
        #region Variables
        IDataService _dataService;
        /// <summary>
        /// False unless the constructor sees a new event; it picks EventAdd or EventUpdate when
        /// saving.
        /// </summary>
        private bool _isAdd;
        private CustomerApptDto _currentEvent;
        private UserDetail _currentUser;
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        private double _pageHalfWidth;
        #endregion

        #region Bindings
        public ObservableRangeCollection<RepListView> FirstDataCollection { get; set; }

        public bool IsAdd
        {
            get
            {
                return _isAdd;
            }
            set
            {
                SetProperty(ref _isAdd, value);
            }
        }

        public CustomerApptDto CurrentEvent
        {
            get
            {
                return _currentEvent;
            }
            set
            {
                SetProperty(ref _currentEvent, value);
            }
        }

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
        #endregion

        #region Constructors
        public EventAddViewModel()
        {
            App.AddPageLoadLog("EventAddView Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            PageHalfWidth = (ScreenWidth) / 2;
            _dataService = new DataRepository();

            Title = "ADD EVENT";
            CurrentUser = App.Session.UserDetails;
            // Expects the caller to put a CustomerApptDto in App.TempData before navigating here;
            // the as cast gives null for any other type.
            CurrentEvent = App.TempData as CustomerApptDto;
            // Only a PersonId of null or 0 turns on add mode; any other value leaves IsAdd false,
            // so saving updates the existing event.
            switch (CurrentEvent.PersonId)
            {
                case null:
                case 0:
                    IsAdd = true;
                    break;
            }
            App.ShowHideBusy(false, "Loading...");
        }
        #endregion

        #region Commands
        /// <summary>
        /// CancelButton and BackCommand navigate the same way.
        /// </summary>
        public ICommand CancelButton => new Command(CancelButtonClicked);

        void CancelButtonClicked()
        {
            // For the first record the app goes to the absolute home route instead of popping one
            // page; navigation is posted to the main thread.
            if (CurrentEvent.IsFirstRecord)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.GoToAsync("///home");
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.GoToAsync("..");
                });
            }
        }

        public Command BackCommand => new Command(obj =>
        {
            if (CurrentEvent.IsFirstRecord)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.GoToAsync("///home");
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.GoToAsync("..");
                });
            }
        });

        /// <summary>
        /// Checks run in order: a missing event shows an error toast and then the required-fields
        /// toast; a phone number that is present but malformed shows its own toast and returns at
        /// once; empty first and last names together end in the required-fields toast.
        /// </summary>
        public Command SaveUpdateCommand => new Command(async () =>
        {
            bool valid = true;
            if (CurrentEvent == null)
            {
                valid = false;
                App.Toast("Something went wrong", AppConstants.TypeOfToast.Error, "bottom", 3);
            }
            else
            {
                // Accepts ten digits grouped 3-3-4, with optional parentheses around the first
                // group and an optional -, . or space separator, e.g. "(123) 456-7890",
                // "123.456.7890" or "1234567890"; an empty number skips this check.
                Regex rx = new Regex(@"^\(?([0-9]{3})\)?[-. ]?([0-9]{3})[-. ]?([0-9]{4})$");
                if (!string.IsNullOrEmpty(CurrentEvent.MobileNumber) && !rx.IsMatch(CurrentEvent.MobileNumber))
                {
                    valid = false;
                    App.Toast("Phone number field requires 10 digits", AppConstants.TypeOfToast.Warning, "top", 6);
                    return;
                }
                else if (string.IsNullOrEmpty(CurrentEvent.FirstName) && string.IsNullOrEmpty(CurrentEvent.LastName))
                    valid = false;
            }

            if (valid)
            {
                App.ShowHideBusy(true, "Processing...");
                // A new DTO is sent instead of CurrentEvent, carrying only the edited fields plus
                // ids from the session.
                var evntToSave = new CustomerApptDto { MobileNumber = CurrentEvent.MobileNumber, FirstName = CurrentEvent.FirstName, LastName = CurrentEvent.LastName };
                evntToSave.ListId = App.Session.CurrentListId;
                evntToSave.PersonId = App.Session.PersonId;
                evntToSave.Comment = CurrentEvent.Comment;
                evntToSave.FriendlyName = $"{CurrentEvent.FirstName} {CurrentEvent.LastName}";
                var stringDate = CurrentEvent.EventDate;
                // Keeps only the calendar date of the parsed EventDate and adds the time of day
                // from EventTime without milliseconds, e.g. EventTime 14:30:15.500 gives that date
                // at 14:30:15. ToString then writes it back in the current culture's format.
                var date = DateHelper.ParseDateTime(stringDate).Date;
                var time = new TimeSpan(CurrentEvent.EventTime.Hours, CurrentEvent.EventTime.Minutes, CurrentEvent.EventTime.Seconds);
                var fullDate = date + time;
                CurrentEvent.EventDate = fullDate.ToString();
                evntToSave.EventDate = CurrentEvent.EventDate;

                bool appointmentSuccess = false;
                string message = string.Empty;

                // New events get event type 1 and zero schedule and customer ids; updates carry
                // over the existing CustomerId and ScheduleEventId.
                if (IsAdd)
                {
                    evntToSave.LocationId = App.Session.CurrentLocationId;
                    evntToSave.ListId = App.Session.CurrentListId;
                    evntToSave.PersonId = App.Session.PersonId;
                    evntToSave.CreatedByName = App.Session.FriendlyName;
                    evntToSave.EventTypeId = 1;
                    evntToSave.ScheduleEventId = 0;
                    evntToSave.CustomerId = 0;
                    evntToSave.StartedDate = null;
                    appointmentSuccess = await _dataService.EventAdd(evntToSave, App.Session.PersonId);
                    message = appointmentSuccess ? "Event created!" : "Event add failed!";
                }
                else
                {
                    evntToSave.CustomerId = CurrentEvent.CustomerId;
                    evntToSave.ScheduleEventId = CurrentEvent.ScheduleEventId;
                    evntToSave.LocationId = App.Session.CurrentLocationId;
                    appointmentSuccess = await _dataService.EventUpdate(evntToSave, App.Session.PersonId);
                    message = appointmentSuccess ? "Event updated!" : "Event update failed!";
                }

                if (appointmentSuccess)
                {
                    App.Toast(message, AppConstants.TypeOfToast.Info, "top", 3);
                    // The wait keeps the page and busy overlay up while the success toast shows,
                    // then returns to the previous page.
                    await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(4));
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    App.Toast(message, AppConstants.TypeOfToast.Error, "bottom", 10);
                }

                // Runs after either outcome, so after a failed save the user stays on the page
                // with the overlay cleared.
                BusyMessage = string.Empty;
                IsBusy = false;
                App.ShowHideBusy(false, "Processing...");
            }
            else
            {
                App.Toast("Please complete all required fields", AppConstants.TypeOfToast.Warning, "bottom", 3);
            }

        });

        #endregion

    }
}
