/*
 * Renders the detail page for the session's active list as three panels (position, activity and
 * queue) that share one view model, where only one panel is visible at a time and its header label
 * and icon are highlighted. Header taps, and "SelectRepOnCollection" messages from
 * MessagingCenter, call one of the three activate methods. Each activate method sets the view
 * model's tab index, active page name and search data, then recolors the headers for the current
 * theme. When the page appears it runs the view model's appearing command, may request location
 * permission, and selects reps while honoring any person chosen by an earlier swipe. Swiping a
 * position row sends "HidePRClock" and "ShowPRClock" messages and closes the swipe after four
 * seconds.
 */
using lordanex.Models;
using lordanex.ViewModels;
using Syncfusion.XForms.TabView;
using SelectionChangedEventArgs = Syncfusion.XForms.TabView.SelectionChangedEventArgs;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and captured by the message handler, so every panel
        /// switch and rebinding uses this same instance.
        /// </summary>
        private ViewViewModel _viewModel;
        public int CurrentTabIndex { get; set; }
        public double UnselectedTabOpacity { get; set; } = 0.6;

        public ViewPage()
        {
            InitializeComponent();
            // The ActivityView collection gets a DataTemplate built on a factory, so
            // LoadDataTemplate runs each time a cell is created; the queue collection gets a
            // single ready-made template.
            cvActivities.ItemTemplate = new DataTemplate(LoadDataTemplate);
            cvQueue.ItemTemplate = CreateThirdDataCardTemplate();

            _viewModel = new ViewViewModel();
            this.BindingContext = _viewModel;

            // The title starts as the uppercased name of the session's active list. Later
            // "ActiveListChanged" or "RefreshViewView" messages replace it with the message text
            // exactly as sent, without uppercasing.
            this.Title = App.SessionGetActiveList().ListName.ToUpper();

            // The handler receives every UserInterfaceTaskMessage and makes two separate checks on
            // InterfaceTask, so one message could match at most one of them.
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", message =>
            {
                // Message names the collection to show. The panel changes only when that
                // collection is non-null and has items. For example, "Second" with an empty
                // SecondDataCollection leaves the current panel as it is, and any other text falls
                // through to default.
                if (message.InterfaceTask == "SelectRepOnCollection")
                {
                    switch (message.Message)
                    {
                        case "First":
                            if (_viewModel.FirstDataCollection != null)
                            {
                                if (_viewModel.FirstDataCollection.Count > 0)
                                {
                                    PositionActivate();
                                }
                            }
                            break;
                        case "Second":
                            if (_viewModel.SecondDataCollection != null)
                            {
                                if (_viewModel.SecondDataCollection.Count > 0)
                                {
                                    ActivityActivate();
                                }
                            }
                            break;
                        case "Third":
                            if (_viewModel.ThirdDataCollection != null)
                            {
                                if (_viewModel.ThirdDataCollection.Count > 0)
                                {
                                    QueueActivate();
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

                if (message.InterfaceTask == "ActiveListChanged" || message.InterfaceTask == "RefreshViewView")
                {
                    this.BindingContext = _viewModel;
                    this.Title = message.Message;
                }
            });

        }

        /// <summary>
        /// Order matters here. The person check comes before FindAndSelectRepsListAsync, and
        /// SelectedPerson is cleared only after it. A person selected by a swipe (Id 42, say) keeps
        /// the current panel when the page returns and is still set while reps are searched. A
        /// value of 0 forces the position panel first.
        /// </summary>
        protected override async void OnAppearing()
        {
            // The login and location pages disable the flyout; the list brings it back.
            Shell.Current.FlyoutBehavior = FlyoutBehavior.Flyout;
            _viewModel.OnAppearing.Execute(null);
            if (DeviceInfo.DeviceType == DeviceType.Physical)
            {
                // Emulators and simulators skip the prompt. On a physical device the result is
                // kept on App so that code outside this page can read it.
                App.LocationPermissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }

            if (_viewModel.SelectedPerson == 0)
            {
                PositionActivate();
            }

            await _viewModel.FindAndSelectRepsListAsync();
            _viewModel.SelectedPerson = 0;

            base.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Switching tabs discards any search text and rebuilds the search data for the new tab
        /// index. When the search is already empty, nothing is rebuilt.
        /// </summary>
        private void SfTabView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentTabIndex = e.Index;

            if (!string.IsNullOrEmpty(_viewModel.SearchText))
            {
                _viewModel.SearchText = string.Empty;
                _viewModel.UpdateSearchBarData(e.Index);
            }
        }

        /// <summary>
        /// The row's Id becomes the selected person before anything else runs. Each timer callback
        /// returns false, so it runs once, four seconds later.
        /// </summary>
        private void PositionView_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            SwipeView v = (SwipeView)sender;
            RepListView repList = (RepListView)v.BindingContext;
            _viewModel.SelectedPerson = repList.Id;

            MessagingCenter.Send<UserInterfaceTaskMessage>(new UserInterfaceTaskMessage { InterfaceTask = "SwipeStarted", Message = "HidePRClock" }, "UserInterfaceTaskMessage");

            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
            {
                MessagingCenter.Send<UserInterfaceTaskMessage>(new UserInterfaceTaskMessage { InterfaceTask = "SwipeStarted", Message = "ShowPRClock" }, "UserInterfaceTaskMessage");
                v.Close();
                return false;
            });

            // Row 1 sends a second "HidePRClock" and starts a second timer, so two "ShowPRClock"
            // messages and two Close calls follow after about four seconds. Other rows get an
            // extra timer that only closes the swipe.
            if (repList.RowNum == 1)
            {
                MessagingCenter.Send<UserInterfaceTaskMessage>(new UserInterfaceTaskMessage { InterfaceTask = "SwipeStarted", Message = "HidePRClock" }, "UserInterfaceTaskMessage");

                Device.StartTimer(TimeSpan.FromSeconds(4), () =>
                {
                    MessagingCenter.Send<UserInterfaceTaskMessage>(new UserInterfaceTaskMessage { InterfaceTask = "SwipeStarted", Message = "ShowPRClock" }, "UserInterfaceTaskMessage");
                    v.Close();
                    return false;
                });
            }
            else
            {
                Device.StartTimer(TimeSpan.FromSeconds(4), () =>
                {
                    v.Close();
                    return false;
                });
            }

            // Rows with ListHistoryId 0 are closed at once. Their timers have already been started
            // and still fire later.
            if (repList.ListHistoryId == 0)
            {
                v.Close();
            }

        }

        /// <summary>
        /// Activity swipes only record the selected person. They send no clock messages and never
        /// close on a timer.
        /// </summary>
        private void ActivityView_SwipeStarted(object sender, SwipeStartedEventArgs e)
        {
            SwipeView v = (SwipeView)sender;
            RepListView repList = (RepListView)v.BindingContext;
            _viewModel.SelectedPerson = repList.Id;
        }

        /// <summary>
        /// Both feedback types are attempted. Any exception is swallowed so that a device without
        /// haptics still completes the panel switch that called this.
        /// </summary>
        private void Haptic()
        {
            try
            {
                HapticFeedback.Perform(HapticFeedbackType.Click);
                HapticFeedback.Perform(HapticFeedbackType.LongPress);
            }
            catch (FeatureNotSupportedException)
            {
                // Feature not supported on device
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }

        /// <summary>
        /// PositionActivate already calls Haptic, so a tap on the position header runs the feedback
        /// pair twice, while the activity and queue taps run it once.
        /// </summary>
        private void Position_Clicked(object sender, EventArgs e)
        {
            PositionActivate();
            Haptic();
        }

        /// <summary>
        /// The rotation clock is shown only when RotationClock has text. Activity and queue leave
        /// IsRotationClockShown unchanged, so it keeps whatever value the position panel last set.
        /// </summary>
        private void PositionActivate()
        {
            _viewModel.SelectedTabIndex = 0;
            if (!string.IsNullOrEmpty(_viewModel.RotationClock))
            {
                _viewModel.IsRotationClockShown = true;
            }
            else
            {
                _viewModel.IsRotationClockShown = false;
            }
            this.rvPosition.IsVisible = true;
            this.rvActivity.IsVisible = false;
            this.rvQueue.IsVisible = false;
            Haptic();

            // The theme is read at activation time. A theme change while the page is open does not
            // recolor the headers until the next activation. ResetColor must run before the
            // highlight, or it would overwrite it.
            OSAppTheme currentTheme = Application.Current.RequestedTheme;
            ResetColor(currentTheme);
            // Any theme other than Dark, including Unspecified, takes the light colors.
            if (currentTheme == OSAppTheme.Dark)
            {
                //DarkTheme
                lblPosition.TextColor = (Color)Application.Current.Resources["NuAccentGray"];
                ibPosition.Color = (Color)Application.Current.Resources["NuAccentGray"];
            }
            else
            {
                //LightTheme
                lblPosition.TextColor = (Color)Application.Current.Resources["NuSelectedGray"];
                ibPosition.Color = (Color)Application.Current.Resources["NuSelectedGray"];
            }
            lblPosition.TextDecorations = TextDecorations.Underline;
            // The page name and the search index agree with SelectedTabIndex: position is 0,
            // activity is 1 and queue is 2.
            _viewModel.ActivePage = "position";
            _viewModel.UpdateSearchBarData(0);
        }

        private void Activity_Clicked(object sender, EventArgs e)
        {
            ActivityActivate();
        }

        /// <summary>
        /// Follows the same sequence as PositionActivate for index 1: visibility, haptics, header
        /// colors, then the page name and search data.
        /// </summary>
        private void ActivityActivate()
        {
            _viewModel.SelectedTabIndex = 1;
            this.rvQueue.IsVisible = false;
            this.rvPosition.IsVisible = false;
            this.rvActivity.IsVisible = true;
            Haptic();

            OSAppTheme currentTheme = Application.Current.RequestedTheme;
            ResetColor(currentTheme);
            if (currentTheme == OSAppTheme.Dark)
            {
                //DarkTheme
                lblActivity.TextColor = (Color)Application.Current.Resources["NuAccentGray"];
                ibActivity.Color = (Color)Application.Current.Resources["NuAccentGray"];
            }
            else
            {
                //LightTheme
                lblActivity.TextColor = (Color)Application.Current.Resources["NuSelectedGray"];
                ibActivity.Color = (Color)Application.Current.Resources["NuSelectedGray"];
            }
            lblActivity.TextDecorations = TextDecorations.Underline;
            _viewModel.ActivePage = "activity";
            _viewModel.UpdateSearchBarData(1);
        }

        private void Queue_Clicked(object sender, EventArgs e)
        {
            QueueActivate();
        }

        /// <summary>
        /// Follows the same sequence for index 2, the queue panel.
        /// </summary>
        private void QueueActivate()
        {
            _viewModel.SelectedTabIndex = 2;
            this.rvQueue.IsVisible = true;
            this.rvPosition.IsVisible = false;
            this.rvActivity.IsVisible = false;
            Haptic();

            OSAppTheme currentTheme = Application.Current.RequestedTheme;
            ResetColor(currentTheme);
            if (currentTheme == OSAppTheme.Dark)
            {
                //DarkTheme
                lblQueue.TextColor = (Color)Application.Current.Resources["NuAccentGray"];
                ibQueue.Color = (Color)Application.Current.Resources["NuAccentGray"];
            }
            else
            {
                //LightTheme
                lblQueue.TextColor = (Color)Application.Current.Resources["NuSelectedGray"];
                ibQueue.Color = (Color)Application.Current.Resources["NuSelectedGray"];
            }
            lblQueue.TextDecorations = TextDecorations.Underline;
            _viewModel.ActivePage = "queue";
            _viewModel.UpdateSearchBarData(2);
        }

        /// <summary>
        /// Puts all three headers in the unselected state, with no underline and NuWhite in dark
        /// theme or NuCyanBlue otherwise. Labels and icons are painted alike so that the caller
        /// only needs to highlight one pair.
        /// </summary>
        private void ResetColor(OSAppTheme currentTheme)
        {
            lblPosition.TextDecorations = TextDecorations.None;
            lblActivity.TextDecorations = TextDecorations.None;
            lblQueue.TextDecorations = TextDecorations.None;

            if (currentTheme == OSAppTheme.Dark)
            {
                //DarkTheme
                Color darkThemeColor = (Color)Application.Current.Resources["NuWhite"];

                lblPosition.TextColor = darkThemeColor;
                lblActivity.TextColor = darkThemeColor;
                lblQueue.TextColor = darkThemeColor;

                ibPosition.Color = darkThemeColor;
                ibActivity.Color = darkThemeColor;
                ibQueue.Color = darkThemeColor;
            }
            else
            {
                //LightTheme
                Color lightColor = (Color)Application.Current.Resources["NuCyanBlue"];

                lblPosition.TextColor = lightColor;
                lblActivity.TextColor = lightColor;
                lblQueue.TextColor = lightColor;

                ibPosition.Color = lightColor;
                ibActivity.Color = lightColor;
                ibQueue.Color = lightColor;
            }
        }

    }
}
