using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    /// <summary>
    /// Backs the return page: the rep handed over in App.TempData (a ReturnModelDto), the active
    /// list's return options to convert the opportunity with, and the yes/no answers to its
    /// questions, sent with the return.
    /// </summary>
    public class ViewReturnViewModel : BaseViewModel
    {
        IDataService _dataService;
        readonly Dictionary<int, bool> _answers = new Dictionary<int, bool>();

        /// <summary>
        /// One button of the page: a return option, or a yes/no question.
        /// </summary>
        public class ReturnItem : Models.BaseModel
        {
            public string Name { get; set; }
            public string LongName { get; set; }
            public string StatusName { get; set; }
            public int Value { get; set; }
            public bool IsMultipleSelectYesNo { get; set; }
            public bool IsEnabled { get; set; } = true;

            double _returnOpportunityButtonOpacity = 1;
            public double ReturnOpportunityButtonOpacity
            {
                get { return _returnOpportunityButtonOpacity; }
                set { SetProperty(ref _returnOpportunityButtonOpacity, value); }
            }

            public Command OnNoClickedCommand { get; set; }
        }

        public RepStatusDto CurrentRepStatusDto { get; set; }
        public bool IsMultipleReturnAllowed { get; set; }
        public List<ReturnItem> ReturnOptions { get; set; }
        public List<ReturnItem> Questions { get; set; }

        ReturnItem _selectedReturn;
        public ReturnItem SelectedReturn
        {
            get { return _selectedReturn; }
            set { SetProperty(ref _selectedReturn, value); }
        }

        public Command OnAppearing => new Command(() => MessagingCenter.Subscribe<YesNoMessage>(this, "YesNoMessage", message => _answers[message.StatusId] = message.IsYes));
        public Command OnDisappearing => new Command(() => MessagingCenter.Unsubscribe<YesNoMessage>(this, "YesNoMessage"));

        /// <summary>
        /// Picks the return option; the others are dimmed.
        /// </summary>
        public Command ConvertSelectCommand => new Command<ReturnItem>(item =>
        {
            SelectedReturn = item;
            ReturnOptions.ForEach(i => i.ReturnOpportunityButtonOpacity = i == item ? 1 : 0.5);
        });

        /// <summary>
        /// Sends the return with the chosen option and the answers, then opens the list.
        /// </summary>
        public Command YesNoSingleSelectCommand => new Command<object>(async value => await ReturnAsync(value));

        public ViewReturnViewModel()
        {
            App.AddPageLoadLog("ViewReturn Page Loaded");
            Title = "RETURN OPPORTUNITY";
            _dataService = new DataRepository();
            var model = App.TempData as ReturnModelDto;
            CurrentRepStatusDto = model?.CurrentRepStatusDto;
            IsMultipleReturnAllowed = model?.IsMultipleReturnAllowed ?? false;

            var options = App.SessionGetActiveList()?.Tree?.ReturnOptions ?? new List<ReturnOptionsDto>();
            ReturnOptions = options.Select(o => new ReturnItem { Name = o.StatusName, LongName = o.StatusName, StatusName = o.StatusName, Value = o.StatusId }).ToList();
            Questions = options.Where(o => o.IsMgrIntro).Select(o => new ReturnItem
            {
                Name = "Manager intro",
                Value = o.StatusId,
                IsMultipleSelectYesNo = true,
                OnNoClickedCommand = new Command(() => MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ResetButtons" }, "UserInterfaceTaskMessage"))
            }).ToList();
        }

        async Task ReturnAsync(object value)
        {
            if (CurrentRepStatusDto == null)
            {
                return;
            }

            var status = SelectedReturn ?? ReturnOptions.FirstOrDefault(i => i.Value.ToString() == value?.ToString());
            if (status == null)
            {
                App.Toast("Pick a return first", AppConstants.TypeOfToast.Warning, "top", 3);
                return;
            }

            App.ShowHideBusy(true, "Processing...");
            var location = App.SessionGetActiveLocation();
            var dto = new ReturnRepDto
            {
                LocationId = location.LocationId,
                UpListId = App.Session.CurrentListId,
                PersonId = CurrentRepStatusDto.PersonId,
                FriendlyName = CurrentRepStatusDto.UserCard?.FriendlyName,
                StatusId = status.Value,
                StatusName = status.StatusName,
                YesNoArray = string.Join(",", _answers.Select(a => a.Key + ":" + (a.Value ? 1 : 0))),
                TimeOffset = location.TimeOffset
            };
            var returned = await _dataService.ListReturnUser(dto, App.Session.CurrentListId, App.Session.PersonId, App.Session.CurrentListId);
            App.ShowHideBusy(false);
            MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ResetButtons" }, "UserInterfaceTaskMessage");
            if (returned)
            {
                App.NavigateHomeTwoStep();
            }
        }
    }
}
