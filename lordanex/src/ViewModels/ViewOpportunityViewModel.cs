/*
 * Backs the opportunity page. The constructor takes a RepStatusDto from App.TempData and copies
 * the remove options from the active session list's tree. Selecting an option through
 * SelectCommand stores it and enables Go. GoCommand then resets every option's opacity and passes
 * the selected option and the data service to MoveService.PositionRemove on the main thread. Each
 * command getter builds a new Command every time it is read.
 */
using lordanex.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    public partial class ViewOpportunityViewModel : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor and handed to MoveService.PositionRemove when Go runs.
        /// </summary>
        private IDataService _dataService;

        private double _pageHalfWidth;

        public double PageHalfWidth
        {
            get { return _pageHalfWidth; }
            set
            {
                SetProperty(ref _pageHalfWidth, value);
            }
        }
        
        /// <summary>
        /// Filled entirely in the constructor, before the page assigns this view model as its
        /// binding context.
        /// </summary>
        public IList<RemoveOptionsDto> RemoveOptions { get; set; }
        private RemoveOptionsDto _selectedRemoveOption;
        public RemoveOptionsDto SelectedRemoveOption
        {
            get { return _selectedRemoveOption; }
            set
            {
                SetProperty(ref _selectedRemoveOption, value);
            }
        }
        private UserDetail _currentUser;
        public UserDetail CurrentUser
        {
            get { return _currentUser; }
            set
            {
                SetProperty(ref _currentUser, value);
            }
        }
        private RepListView _selectedRep;
        public RepListView SelectedRep
        {
            get { return _selectedRep; }
            set
            {
                SetProperty(ref _selectedRep, value);
            }
        }
        private RepStatusDto _currentRepStatusDto;
        public RepStatusDto CurrentRepStatusDto
        {
            get { return _currentRepStatusDto; }
            set
            {
                SetProperty(ref _currentRepStatusDto, value);
            }
        }
        private bool _isGoEnabled;
        public bool IsGoEnabled
        {
            get { return _isGoEnabled; }
            set { SetProperty(ref _isGoEnabled, value); }
        }
        
        public Command SelectCommand
        {
            get
            {
                // The parameter is cast with as, so a parameter that is not a RemoveOptionsDto
                // stores null yet still enables Go.
                return new Command((obj) =>
                {
                    SelectedRemoveOption = obj as RemoveOptionsDto;
                    IsGoEnabled = true;
                });
            }
        }
        public Command GoCommand
        {
            get
            {
                return new Command((obj) =>
                {
                        App.ShowHideBusy(true, "Processing...");

                        // BeginInvokeOnMainThread queues the work, so the command returns right
                        // after showing the busy indicator and before PositionRemove runs.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                        foreach (RemoveOptionsDto r in RemoveOptions)
                        {
                            // Restores full opacity on every option before the removal starts; an
                            // empty list skips this step.
                            r.ButtonOpacity = 1;
                        }
                        await MoveService.PositionRemove(_dataService, SelectedRemoveOption);
                    });
                });
            }
        }
        public Command BackCommand
        {
            get
            {
                return new Command((obj) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // In Shell routing, ".." navigates back one level.
                        await Shell.Current.GoToAsync("..");
                    });
                });
            }
        }
        public Command OnAppearing
        {
            get
            {
                // Only awaits a one-millisecond delay and does no other work; OnDisappearing below
                // does the same.
                return new Command(async () =>
                {
                    await Task.Delay(1);

                });
            }
        }
        public Command OnDisappearing
        {
            get
            {
                return new Command(async () =>
                {
                    await Task.Delay(1);
                });
            }
        }
        public ViewOpportunityViewModel()
        {
            App.AddPageLoadLog("ViewOpportunity Page Loaded");
            App.ShowHideBusy(true, "Loading...");
            Title = "OPPORTUNITY";
            _dataService = new DataRepository();
            RemoveOptions = new List<RemoveOptionsDto>();
            // App.TempData must hold a RepStatusDto. The as cast otherwise gives null, and reading
            // UserCard on the next line then throws.
            CurrentRepStatusDto = App.TempData as RepStatusDto;
            CurrentUser = CurrentRepStatusDto.UserCard;
            // With no active list, or a list without a tree, RemoveOptions stays empty.
            List activeList = App.SessionGetActiveList();
            if(activeList != null)
            {
                if (activeList.Tree != null)
                {
                    foreach (RemoveOptionsDto removeItem in activeList.Tree.RemoveOptions)
                    {
                        RemoveOptions.Add(removeItem);
                    }
                }

            }
            PageHeightRequest = ScreenHeight;
            PageWidthRequest = ScreenWidth;
            // Half the screen width, so a ScreenWidth of 400 gives 200.
            PageHalfWidth = ScreenWidth / 2;
            // Hides the busy indicator shown at the start, since all the loading above runs
            // synchronously.
            App.ShowHideBusy(false, string.Empty);

            
        }
    }
}
