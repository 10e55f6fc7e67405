using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    /// <summary>
    /// Backs the return page: the rep handed over in App.TempData (a ReturnModelDto), the return
    /// options of the active list that bring a rep back from the rep's status, the yes/no questions
    /// of the option picked, and the return itself, sent with the answers.
    /// </summary>
    public class ViewReturnViewModel : BaseViewModel
    {
        /// <summary>
        /// The additional questions 1 to 3 of a return option; their answers go back as TestDriven,
        /// Proposed and Sold.
        /// </summary>
        static readonly string[] AdditionalQuestions = { "Test drive", "Proposal", "Sold" };
        /// <summary>
        /// The manager intro answer is kept under 5 in the answers, clear of the additional
        /// questions 1 to 3. It goes back only inside YesNoArray, never as a field of its own.
        /// </summary>
        const int MgrIntroQuestion = 5;

        IDataService _dataService;
        /// <summary>
        /// Keyed by question number, that is the Value of the question's item. A question never
        /// answered has no entry and is sent as 0 in its own field.
        /// </summary>
        readonly Dictionary<int, bool> _answers = new Dictionary<int, bool>();

        /// <summary>
        /// One button of the page: a return option, a yes/no question or the return itself.
        /// </summary>
        public class ReturnItem : Models.BaseModel
        {
            public string Name { get; set; }
            public string LongName { get; set; }
            public string StatusName { get; set; }
            public int Value { get; set; }
            public bool IsMultipleSelectYesNo { get; set; }
            public bool IsEnabled { get; set; } = true;
            public ReturnOptionsDto Option { get; set; }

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
        public List<ReturnItem> Navigation { get; set; }

        List<ReturnItem> _questions = new List<ReturnItem>();
        public List<ReturnItem> Questions
        {
            get { return _questions; }
            set { SetProperty(ref _questions, value); }
        }

        ReturnItem _selectedReturn;
        public ReturnItem SelectedReturn
        {
            get { return _selectedReturn; }
            set { SetProperty(ref _selectedReturn, value); }
        }

        /// <summary>
        /// Answers are taken only while the page is shown. A later message for the same number
        /// overwrites the earlier answer.
        /// </summary>
        public Command OnAppearing => new Command(() => MessagingCenter.Subscribe<YesNoMessage>(this, "YesNoMessage", message => _answers[message.StatusId] = message.IsYes));
        public Command OnDisappearing => new Command(() => MessagingCenter.Unsubscribe<YesNoMessage>(this, "YesNoMessage"));

        /// <summary>
        /// Picks the return option (the others are dimmed) and asks its questions afresh.
        /// </summary>
        public Command ConvertSelectCommand => new Command<ReturnItem>(item =>
        {
            SelectedReturn = item;
            ReturnOptions.ForEach(i => i.ReturnOpportunityButtonOpacity = i == item ? 1 : 0.5);
            // Answers given for the previously picked option must not be sent with this one.
            _answers.Clear();
            MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ResetButtons" }, "UserInterfaceTaskMessage");
            var option = item.Option;
            // Index i here matches AdditionalQuestions[i] and becomes question number i + 1, which
            // Answer(1) to Answer(3) read back.
            var asked = new[] { option.IsAdditionalQuestion1, option.IsAdditionalQuestion2, option.IsAdditionalQuestion3 };
            var questions = new List<ReturnItem>();
            for (var i = 0; i < asked.Length; i++)
            {
                if (asked[i])
                {
                    questions.Add(Question(AdditionalQuestions[i], i + 1));
                }
            }
            if (option.IsMgrIntro)
            {
                questions.Add(Question("Manager intro", MgrIntroQuestion));
            }
            Questions = questions;
        });

        /// <summary>
        /// Sends the return with the chosen option and the answers.
        /// </summary>
        public Command YesNoSingleSelectCommand => new Command<object>(async value => await ReturnAsync(value));

        public ViewReturnViewModel()
        {
            App.AddPageLoadLog("ViewReturn Page Loaded");
            Title = "RETURN OPPORTUNITY";
            _dataService = new DataRepository();
            var model = App.TempData as ReturnModelDto;
            CurrentRepStatusDto = model?.CurrentRepStatusDto;
            // Without a ReturnModelDto in TempData the status stays null, and ReturnAsync then
            // does nothing.
            IsMultipleReturnAllowed = model?.IsMultipleReturnAllowed ?? false;

            // A return option brings a rep back from the remove statuses it names.
            var statusId = (CurrentRepStatusDto?.StatusId ?? 0).ToString();
            var options = App.SessionGetActiveList()?.Tree?.ReturnOptions ?? new List<ReturnOptionsDto>();
            // RemoveStatusIdArray is split on commas and each piece is compared as text. "3,5"
            // matches status 5, but "3, 5" does not, because " 5" keeps its space. A null array
            // matches no status.
            ReturnOptions = options.Where(o => (o.RemoveStatusIdArray ?? string.Empty).Split(',').Contains(statusId))
                .Select(o => new ReturnItem { Name = o.StatusName, LongName = o.StatusName, StatusName = o.StatusName, Value = o.StatusId, Option = o }).ToList();
            Navigation = new List<ReturnItem> { new ReturnItem { Name = "On List", Value = Defaults.Status.HB_OnOpportunity } };
        }

        ReturnItem Question(string name, int number)
        {
            return new ReturnItem
            {
                Name = name,
                Value = number,
                IsMultipleSelectYesNo = true,
                OnNoClickedCommand = new Command(() => MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ResetButtons" }, "UserInterfaceTaskMessage"))
            };
        }

        int Answer(int number)
        {
            // 1 only for a yes. A no and an unanswered question both give 0.
            return _answers.TryGetValue(number, out var yes) && yes ? 1 : 0;
        }

        async Task ReturnAsync(object value)
        {
            if (CurrentRepStatusDto == null)
            {
                return;
            }

            // With no options for the rep's status, the return goes without one: StatusId 0 and
            // the option fields at their defaults.
            if (ReturnOptions.Count > 0 && SelectedReturn == null)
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
                ConvertToAnotherId = (int)value,
                StatusId = SelectedReturn?.Value ?? 0,
                StatusName = SelectedReturn?.StatusName,
                IsTrueOpportunity = SelectedReturn?.Option.IsTrueOpportunity ?? false,
                OpportunityTypeId = SelectedReturn?.Option.OpportunityTypeId ?? 0,
                YesNoArray = string.Join(",", _answers.Select(a => a.Key + ":" + (a.Value ? 1 : 0))),
                TestDriven = Answer(1),
                Proposed = Answer(2),
                Sold = Answer(3),
                UpListHistoryId = CurrentRepStatusDto.ListHistoryId,
                CurrentUserId = App.Session.PersonId,
                UpdatedBy = App.Session.FriendlyName,
                TimeOffset = location.TimeOffset
            };
            var returned = await _dataService.ListReturnUser(dto, App.Session.CurrentListId, CurrentRepStatusDto.PersonId, App.Session.CurrentListId);
            App.ShowHideBusy(false);
            // Sent whether or not the return succeeded.
            MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ResetButtons" }, "UserInterfaceTaskMessage");
            if (!returned)
            {
                App.Toast("Problem returning Rep", AppConstants.TypeOfToast.Error, "bottom", 10);
            }
            else if (SelectedReturn?.Option.IsSchedOppShown == true)
            {
                // The link page offers the scheduled opportunities to link with this return.
                App.TempData = CurrentRepStatusDto;
                // The ".." leaves this page before the link page is pushed, so going back from
                // there skips the return page.
                await Shell.Current.GoToAsync("../viewopportunitylinkpage");
            }
            else
            {
                App.NavigateHomeTwoStep();
            }
        }
    }
}
