/*
 * Drives the login screen. The user enters a mobile number and the server starts a session that
 * issues an SMS code. The user then types that code or a web password, which is checked against
 * the returned session before the app is activated and sent to the home page. Page commands call
 * the private handlers: OnLoginClicked routes to Session when no code entry is showing or no
 * session exists, and otherwise to a build check followed by ValidateUser. State is shared through
 * static App members such as App.Session and through "UserInterfaceTaskMessage" messages that move
 * focus and refresh the menu. User-visible steps are appended to ErrorLog, which the support
 * command mails along with device, network and location details.
 */
using lordanex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex.ViewModels
{
    /// <summary>
    /// Login ViewModel
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Raw text of the mobile field. Session sends this value to SessionInit when no cloned
        /// number is given.
        /// </summary>
        private string _mobileNumber;
        private string _passwordToken;
        /// <summary>
        /// Initial greeting. When there is no session, OnWelcomeCommandClicked compares WelcomeText
        /// with this exact string to decide which greeting and password mode to switch to.
        /// </summary>
        private string _welcomeText = "Welcome...";
        /// <summary>
        /// Numeric means SMS-code mode and Default means web-password mode. OnWelcomeCommandClicked
        /// flips it, and Session reads it when choosing the useNumber flag.
        /// </summary>
        private Keyboard _passwordKeyboard = Keyboard.Numeric;
        /// <summary>
        /// The label doubles as toggle state: OnHaveCodeClicked compares it with "HAVE A CODE" to
        /// choose its branch.
        /// </summary>
        private string _passwordTokenText = "HAVE A CODE";
        private string _passwordPlaceholder = "sms code";
        private string _appVersion;
        private string _warningTextMobile;
        private bool _isWarningTextMobileVisible;
        private string _warningTextCode;
        private bool _isWarningTextCodeVisible;
        private bool _isPasswordTokenVisible;
        private bool _isMobileNumberEnabled = true;
        private double _pageHeightRequest;
        private double _pageWidthRequest;
        /// <summary>
        /// Activity lines collected while the page is in use; GenerateHtmlLog copies them into the
        /// support email. The MobileNumber, PasswordToken and WelcomeText setters add to it, so it
        /// must exist before those setters receive non-empty text.
        /// </summary>
        private List<string> _erroLog;
        private bool _isSendCodeAgainVisible;
        /// <summary>
        /// Seconds the resend link stays hidden. Each timer firing with a session doubles it, so
        /// successive waits run 10, 20, 40 seconds and so on.
        /// </summary>
        private int _sendCodeAgainTime = 10;
        /// <summary>
        /// Consecutive failed session requests. SetUserMessage picks an escalating warning from it
        /// and resets it to zero when a code is issued.
        /// </summary>
        private int _generateTokenFailCount;
        private bool _isSendCodeTimerRunning;
        private double _pageHalfWidth;
        private double _pageHalfHeight;
        private Color _appVersionColor = Color.Black;
        /// <summary>
        /// Page handed to ValidationHelper.IsFormValid in OnLoginClicked; it stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private ContentPage _page;
        private DataRepository _dataRepo;
        private FunctionRepository _funcRepo;

        /// <summary>
        /// The regex accepts exactly ten digits, optionally with the first three in parentheses and
        /// a dash, dot or space after the first and second groups. "(555) 123-4567", "555.123.4567"
        /// and "5551234567" match; a leading "+1" does not.
        /// </summary>
        [Display(Name = "mobile number")]
        [Required(ErrorMessage = "Mobile Number cannot be empty!")]
        [DataType(DataType.PhoneNumber)]
        [RegularExpression(@"^\(?([0-9]{3})\)?[-. ]?([0-9]{3})[-. ]?([0-9]{4})$", ErrorMessage = "Entered Mobile Number format is not valid.")]
        public string MobileNumber
        {
            get 
            {
                return _mobileNumber; 
            }
            set 
            {
                 // The value is stored first so the log line reads the new text. Empty values,
                 // such as the clearing done after validation or after a failed request, are not
                 // logged.
                 SetProperty(ref _mobileNumber, value);
                if (!string.IsNullOrEmpty(_mobileNumber))
                {
                    this.ErrorLog.Add("Mobile:" + _mobileNumber);
                }          
            }
        }

        [Display(Name = "password token")]
        [DataType(DataType.Password)]
        public string PasswordToken
        {
            get 
            {
                return _passwordToken; 
            }
            set 
            {
                SetProperty(ref _passwordToken, value);
                if (!string.IsNullOrEmpty(_passwordToken))
                {
                    // Only the length of the code reaches the log: "1234" is recorded as
                    // "Password:****", so the code itself never appears in the support email.
                    this.ErrorLog.Add("Password:" + new string('*', _passwordToken.Length));
                }
            }
        }

        public string WelcomeText
        {
            get { return _welcomeText; }
            set
            {
                SetProperty(ref _welcomeText, value);
                // Every greeting change is logged, including repeats, so the support log shows the
                // welcome toggles in order.
                this.ErrorLog.Add(_welcomeText);
            }
        }

        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                SetProperty(ref _appVersion, value);               
            }
        }

        public Keyboard PasswordKeyboard
        {
            get { return _passwordKeyboard; }
            set
            {
                SetProperty(ref _passwordKeyboard, value);
            }
        }

        public string WarningTextMobile
        {
            get { return _warningTextMobile; }
            set
            {
                SetProperty(ref _warningTextMobile, value);
                // The warning label's visibility follows its text, so callers only set the text;
                // an empty string hides it.
                this.IsWarningTextMobileVisible = !string.IsNullOrEmpty(_warningTextMobile);
            }
        }

        public bool IsWarningTextMobileVisible
        {
            get { return _isWarningTextMobileVisible; }
            set
            {
                 SetProperty(ref _isWarningTextMobileVisible, value);
            }
        }

        public string WarningTextCode
        {
            get { return _warningTextCode; }
            set
            {
                // Unlike WarningTextMobile, this setter leaves visibility alone. The paths that
                // show a code warning set IsWarningTextCodeVisible to true next to it.
                SetProperty(ref _warningTextCode, value);
            }
        }

        public bool IsWarningTextCodeVisible
        {
            get { return _isWarningTextCodeVisible; }
            set
            {
                 SetProperty(ref _isWarningTextCodeVisible, value);
            }
        }

        public bool IsPasswordTokenVisible
        {
            get { return _isPasswordTokenVisible;}
            set
            {
                SetProperty(ref _isPasswordTokenVisible, value);
            }            
        }

        public string PasswordTokenText
        {
            get { return _passwordTokenText; }
            set
            {
                SetProperty(ref _passwordTokenText, value);
            }
        }

        public string PasswordPlaceholder
        {
            get { return _passwordPlaceholder; }
            set
            {
                SetProperty(ref _passwordPlaceholder, value);
            }
        }

        public bool IsMobileNumberEnabled
        {
            get { return _isMobileNumberEnabled; }
            set
            {
                SetProperty(ref _isMobileNumberEnabled, value);
            }
        }

        public double PageHeightRequest
        {
            get { return _pageHeightRequest; }
            set
            {
                 SetProperty(ref _pageHeightRequest, value);
            }
        }

        public double PageWidthRequest
        {
            get { return _pageWidthRequest; }
            set
            {
                SetProperty(ref _pageWidthRequest, value);
            }
        }

        public List<string> ErrorLog
        {
            get { return _erroLog; }
            set
            {
                SetProperty(ref _erroLog, value);
            }
        }
        
        public bool IsSendCodeAgainVisible
        {
            get { return _isSendCodeAgainVisible; }
            set
            {
                SetProperty(ref _isSendCodeAgainVisible, value);
            }
        }

        public int SendCodeAgainTime
        {
            get { return _sendCodeAgainTime; }
            set
            {
                SetProperty(ref _sendCodeAgainTime, value);
            }
        }

        public int GenerateTokenFailCount
        {
            get { return _generateTokenFailCount; }
            set
            {
                SetProperty(ref _generateTokenFailCount, value);
            }
        }

        public bool IsSendCodeTimerRunning
        {
            get { return _isSendCodeTimerRunning; }
            set
            {
                SetProperty(ref _isSendCodeTimerRunning, value);
            }
        }

        public double PageHalfWidth
        {
            get { return _pageHalfWidth; }
            set
            {
                SetProperty(ref _pageHalfWidth, value);
            }
        }

        public double PageHalfHeight
        {
            get { return _pageHalfHeight; }
            set
            {
                SetProperty(ref _pageHalfHeight, value);
            }
        }

        public Color AppVersionColor
        {
            get { return _appVersionColor; }
            set
            {
                SetProperty(ref _appVersionColor, value);
            }
        }

        /// <summary>
        /// The page constructor creates all six commands. The parameterless constructor creates
        /// only LoginCommand, so the others stay null there.
        /// </summary>
        public Command LoginCommand { get; }
        public Command SupportCommand { get; }
        public Command SupportLogCommand { get; }
        public Command HaveCodeCommand { get; }
        public Command SendCodeCommand { get; }
        public Command WelcomeCommand { get; }

        public LoginViewModel(ContentPage page)
        {
            App.AddPageLoadLog("LoginView Page Loaded");
            // The busy overlay covers the whole setup and is hidden again at the end of the
            // constructor.
            App.ShowHideBusy(true, "Loading...");

            if (Shell.Current != null)
            {
                // The flyout is disabled and closed on the login page. ValidateUser closes it
                // again and sends a menu update after a successful login.
                Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
                Shell.Current.FlyoutIsPresented = false;
            }

            // The page fills the screen, and the halves are exposed for bindings; for example, a
            // screen 400 wide gives a PageHalfWidth of 200.
            this.PageHeightRequest = ScreenHeight;
            this.PageWidthRequest = ScreenWidth;
            this.PageHalfWidth = ScreenWidth / 2;
            this.PageHalfHeight = ScreenHeight / 2;

            this._page = page;
            this._dataRepo = new DataRepository();
            this._funcRepo = new FunctionRepository();
            this.LoginCommand = new Command(OnLoginClicked);
            this.SupportCommand = new Command(OnSupportClicked);
            this.SupportLogCommand = new Command(OnSupportLogClicked);
            this.HaveCodeCommand = new Command(OnHaveCodeClicked);
            this.SendCodeCommand = new Command(OnSendCodeClicked);
            this.WelcomeCommand = new Command(OnWelcomeCommandClicked);

            this.AppVersion = App.AppVer;

            // Created before the subscription below, whose handler can set MobileNumber and so
            // append to this list.
            this.ErrorLog = new List<string>();

            //Message resived from Session back validation
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", (message) =>
            {
                // Messages are matched on their Message text, not on InterfaceTask.
                // "ShowLoginCode" has an effect only when a session already exists: the session's
                // cell is copied into the mobile field and the code entry is shown.
                if (message.Message == "ShowLoginCode")
                {
                    if (App.Session != null)
                    {
                        this.MobileNumber = App.Session.Cell;
                        this.IsPasswordTokenVisible = true;
                    }
                }

                if (message.Message == "NotFound")
                {
                    // Setting the text also shows the mobile warning through the WarningTextMobile
                    // setter.
                    WarningTextMobile = "Check your network connection";
                }
            });

            App.ShowHideBusy(false, "Loading...");
        }

        /// <summary>
        /// Constructor used for test scripting only
        /// </summary>
        public LoginViewModel()
        {
            // Builds only the repositories and the login command. There is no page, no
            // subscription and no ErrorLog here.
            this._dataRepo = new DataRepository();
            this._funcRepo = new FunctionRepository();
            this.LoginCommand = new Command(OnLoginClicked);
        }

        /// <summary>
        /// Support button handler; the absolute "///home" route replaces the navigation stack
        /// rather than pushing onto it.
        /// </summary>
        private async void OnSupportClicked(object obj)
        {
            await Shell.Current.GoToAsync("///home");
        }

        private async void OnSupportLogClicked(object obj)
        {
            // The log text is built synchronously, including a blocking wait for the location
            // lookup, before the mail composer opens.
            var bodyTest = this.GenerateHtmlLog();
            var recipients = new List<string>();
            // One recipient is chosen by comparing App.ApiPath with a fixed test API address. Any
            // other path, including an empty one, goes to the second address.
            if (App.ApiPath == "https://qa-api.service.example/api/v1/")
            {
                recipients.Add("devsupport@support-desk.example");
            }
            else
            {
                recipients.Add("mobilesupport@support-desk.example");
            }
            
            await SendEmail("Lordanex Mobile Support - Sent from user", bodyTest, recipients);
        }

        /// <summary>
        /// Generates Email with log of activity and sent to support
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="recipients"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task SendEmail(string subject, string body, List<string> recipients)
        {
            // Opens the device mail composer prefilled with subject, body and recipients; the user
            // still sends the mail. Failures never propagate: an unsupported feature gives a
            // warning toast at the top, and any other exception gives an error toast at the
            // bottom.
            try
            {
                await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients
                });
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
                App.Toast("Email is not supported on this device", AppConstants.TypeOfToast.Warning, "top", 10);
            }
            catch (Exception ex)
            {
                App.Toast("Some other exception occurred contact Lordanex", AppConstants.TypeOfToast.Error, "bottom", 10);
            }//end try catch
        }//end method SendEmail

        /// <summary>
        /// Toggles between SMS-code entry and web-password entry, changing the placeholder and
        /// keyboard together.
        /// </summary>
        private void OnWelcomeCommandClicked(object obj)
        {
            // With a session, the greeting always shows the friendly name and only the password
            // mode flips, based on the current keyboard. Without one, the greeting and the mode
            // flip together, keyed on the exact "Welcome..." text.
            if (App.Session != null)
            {
                WelcomeText = "Welcome " + App.Session.FriendlyName;

                // A Default keyboard means web-password mode, so this branch switches back to
                // numeric SMS-code mode; the else branch does the reverse.
                if (this.PasswordKeyboard == Keyboard.Default)
                {
                    this.PasswordPlaceholder = "sms code";
                    this.PasswordKeyboard = Keyboard.Numeric;
                }
                else
                {
                    this.PasswordPlaceholder = "web password";
                    this.PasswordKeyboard = Keyboard.Default;
                }                
            }
            else
            {

                // Any greeting other than "Welcome..." counts as the second state. A greeting with
                // a friendly name left over from a cleared session therefore switches back to
                // "Welcome..." and SMS mode.
                if (WelcomeText == "Welcome...")
                {
                    WelcomeText = "Benvenuto...";
                    this.PasswordPlaceholder = "web password";
                    this.PasswordKeyboard = Keyboard.Default;
                }
                else
                {
                    WelcomeText = "Welcome...";
                    this.PasswordPlaceholder = "sms code";
                    this.PasswordKeyboard = Keyboard.Numeric;
                }
            }         
        }

        /// <summary>
        /// The button text is the toggle state. "HAVE A CODE" opens the code entry and focuses it;
        /// any other text closes it and focuses the mobile field. The mobile field stays enabled in
        /// both branches.
        /// </summary>
        private void OnHaveCodeClicked(object obj)
        {
            if (this.PasswordTokenText == "HAVE A CODE")
            {
                this.PasswordTokenText = "NEED A CODE?";
                IsPasswordTokenVisible = true;
                IsMobileNumberEnabled = true;
                // Moving the focus is left to whoever subscribes to "UserInterfaceTaskMessage" and
                // reads InterfaceTask; this view model only sends the request.
                MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "FocusPasswordToken" }, "UserInterfaceTaskMessage");
            }
            else
            {
                this.PasswordTokenText = "HAVE A CODE";
                IsPasswordTokenVisible = false;
                IsMobileNumberEnabled = true;
                IsPasswordTokenVisible = false;
                MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "FocusMobileNumber" }, "UserInterfaceTaskMessage");
            }
        }

        /// <summary>
        /// Login button handler. A first tap requests a code; a later tap with the code entry
        /// showing checks the app build and then the typed code.
        /// </summary>
        private async void OnLoginClicked(object obj)
        {
            // With no dependency service the handler does nothing at all, not even showing the
            // busy overlay.
            if (dependencyService != null)
            {
                App.ShowHideBusy(true, "Loading...");
                var networkAccess = Xamarin.Essentials.Connectivity.NetworkAccess;
                var connectionProfiles = Xamarin.Essentials.Connectivity.ConnectionProfiles;
                var connectionProfileName = string.Empty;
                // Profile names are joined with leading spaces; for example, WiFi and Cellular
                // give " WiFi Cellular", which is appended to the alert text.
                foreach (var connectionProfile in connectionProfiles)
                {
                    connectionProfileName += " " + connectionProfile.ToString();
                }

                // Anything short of full Internet access, such as ConstrainedInternet or Local,
                // stops here before form validation.
                if (networkAccess != NetworkAccess.Internet)
                {
                    App.Alert("No internet connection detected" + connectionProfileName, "INTERNET TEST", "CLOSE");
                    App.ShowHideBusy(false, "Processing...");
                    return;
                }

                IsWarningTextMobileVisible = false;
                IsBusy = true;
                this.BusyMessage = "Validating form...";
                // On a failed validation the handler returns with busy cleared and no server call
                // made.
                if (!ValidationHelper.IsFormValid(this, _page))
                {
                    IsBusy = false;
                    this.BusyMessage = "Form valid!";
                    App.ShowHideBusy(false, "Processing...");
                    return;
                }
                // Without a session (a code typed before any was asked for) the session is asked
                // for first.
                if (!this.IsPasswordTokenVisible || App.Session == null)
                {
                    // No code is checked on this pass. Session asks the server for a code and
                    // reveals the code entry, and the user taps login again once the code arrives.
                    this.BusyMessage = "Generating token...";
                    var resultSession = await this.Session();
                    App.ShowHideBusy(false, "Processing...");
                }
                else
                {
                    this.BusyMessage = "Validating user...";
                    // Second pass: the server supplies minimum app builds before the typed code is
                    // checked, so an outdated build is sent to the update page instead of logging
                    // in.
                    var result = await _dataRepo.SessionSyncCheck(App.Session.PersonId);

                    if (result != null)
                    {
                        #region Check for verison
                        // The installed build must parse as an integer, or int.Parse throws here.
                        // For example, build "42" against AppleVerion 45 opens the update page
                        // with 45 in App.TempData; build 45 or higher goes on to ValidateUser.
                        if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                        {
                            var appleVersion = result.AppleVerion;
                            if (int.Parse(Xamarin.Essentials.VersionTracking.CurrentBuild) < appleVersion) 
                            {
                                Device.BeginInvokeOnMainThread(async () => {
                                    App.TempData = appleVersion;
                                    await Shell.Current.GoToAsync("updateapppage");
                                });
                            }
                            else
                            {
                                this.ValidateUser();
                            }
                        }

                        // Same check for Android against DroidVerion. On any other platform
                        // neither branch runs and the user is not validated.
                        if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                        {
                            var androidVersion = result.DroidVerion;
                            if (int.Parse(Xamarin.Essentials.VersionTracking.CurrentBuild) < androidVersion)
                            {
                                Device.BeginInvokeOnMainThread(async () => {
                                    App.TempData = androidVersion;
                                    await Shell.Current.GoToAsync("updateapppage");
                                });
                            }
                            else
                            {
                                this.ValidateUser();
                            }
                        }
                        #endregion
                    }
                    // If SessionSyncCheck returned null, nothing is validated and only the busy
                    // overlay is cleared.
                    App.ShowHideBusy(false, "Processing...");
                }

                App.ShowHideBusy(false, "Processing...");
            }
        }

        /// <summary>
        /// Asks the server to start a session for a mobile number and updates the UI from the
        /// reply. With clonedMobileNumber null this is the login flow, which drives warnings,
        /// focus, greeting and the resend timer; with a number given, most UI updates are skipped.
        /// Every path returns true, so callers see the outcome through App.Session and the warning
        /// texts.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> Session(string clonedMobileNumber = null)
        {
            var deviceInfo = App.GetDeviceInfo();
            // Marks the device record sent with the request as a login rather than a clone.
            deviceInfo.Comment = "Login";
            var useNumber = false;

            //check if logged in or new session
            if (this.PasswordKeyboard == Keyboard.Default || clonedMobileNumber == null)
            {
                // In the login flow (no cloned number) useNumber is always true. A cloned number
                // sends true only in web-password mode, that is, when the keyboard is Default.
                useNumber = true;
            }

            var mbleNumber = clonedMobileNumber == null ? this.MobileNumber : clonedMobileNumber;
            var result = await _dataRepo.SessionInit(deviceInfo, mbleNumber, useNumber);
            if (result != null && result.Session != null)
            {
                // A non-empty PasswordToken in the reply means a code was issued. The resulting UI
                // updates are queued to the main thread.
                if (!string.IsNullOrEmpty(result.Session.PasswordToken) && clonedMobileNumber == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (result.Session.LordanexComment != null)
                        {
                            // For "sentstop", the code warning reports an SMS stop error. The
                            // toast includes the SMS host number of the session's first location.
                            if (result.Session.LordanexComment.ToString() == "sentstop")
                            {
                                this.IsWarningTextCodeVisible = true;
                                this.WarningTextCode = "SMS stop error contact Lordanex Support!";
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    var loc = result.Session.Locations.FirstOrDefault();

                                    if (loc != null)
                                    {
                                        if (loc != null)
                                        {
                                            // Every "+1" is removed and the rest must be digits
                                            // for Convert.ToInt64. For example, "+15551234567"
                                            // becomes 5551234567 and prints as "(555)123-4567".
                                            var formatted = loc.SmsHostNumber.Replace("+1", "");
                                            formatted = String.Format("{0:(###)###-####}", Convert.ToInt64(formatted));
                                            App.Toast("SMS Send Error: You have previously entered STOP command on Lordanex SMS, send START to " + formatted + " or contact Lordanex Support", AppConstants.TypeOfToast.Error, "bottom", 10);

                                        }
                                        else
                                        {
                                            App.Toast("SMS Send Error: You have previously entered Stop command on Lordanex SMS, send start to SMS number or contact Lordanex Support", AppConstants.TypeOfToast.Error, "bottom", 10);
                                        }
                                    }
                                });
                            }

                            // For "unknown", a generic SMS error is shown on the code warning and
                            // as a toast. A comment with any other value shows no warning.
                            if (result.Session.LordanexComment.ToString() == "unknown")
                            {
                                this.IsWarningTextCodeVisible = true;
                                this.WarningTextCode = "Unknow SMS error contact Lordanex Support!";
                                if (result.Session.LordanexComment.ToString() == "unknown")
                                {
                                    App.Toast("SMS Send Error: Unknown SMS error contact Lordanex Support!", AppConstants.TypeOfToast.Error, "bottom", 10);
                                }
                            }
                        }
                        // Runs after the comment handling, so the code entry is shown and the fail
                        // count reset even when a send error was reported.
                        this.SetUserMessage(true);
                    });


                    MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "FocusPasswordToken" }, "UserInterfaceTaskMessage");
                }
                else
                {
                    // When no code was issued, only the login flow counts this as a failure and
                    // clears the mobile field; clone requests pass silently here.
                    if (clonedMobileNumber == null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.SetUserMessage(false);
                        });
                    }
                }

                if (clonedMobileNumber == null)
                {
                    this.IsBusy = false;
                    this.BusyMessage = string.Empty;
                }


                // A friendly name is what makes the reply a usable session. Without one,
                // App.Session is cleared, even if a code was issued above, and the resend link is
                // hidden.
                if (!string.IsNullOrEmpty(result.Session.FriendlyName))
                {
                    App.Session = result.Session;
                    if (clonedMobileNumber == null)
                    {
                        WelcomeText = "Welcome " + App.Session.FriendlyName;
                        // Marks the timer as running before SetSendCodeAgainVisible starts it; the
                        // timer callback clears the flag when it fires.
                        this.IsSendCodeTimerRunning = true;
                        this.SetSendCodeAgainVisible();
                    }
                }
                else
                {
                    App.Session = null;
                    this.IsSendCodeAgainVisible = false;
                }
                return true; 
            }
            else
            {
                // No session came back. The ping command is started without being awaited, so
                // SetUserMessage below is queued while the connectivity probe is still in flight.
                PingLordanexCommand.Execute(null);
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.SetUserMessage(false);
                });
            }

            this.IsBusy = false;
            this.BusyMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Builds a new Command on every read. It probes the server by timing a LocationHours(1)
        /// call, then sends the user to the check-internet page when the last data error is a
        /// host-name failure.
        /// </summary>
        public Command PingLordanexCommand
        {
            get
            {
                return new Command(async () =>
                {
                    App.ShowHideBusy(true, "Processing...");
                    var networkAccess = Xamarin.Essentials.Connectivity.NetworkAccess;
                    var connectionProfiles = Xamarin.Essentials.Connectivity.ConnectionProfiles;
                    var connectionProfileName = string.Empty;
                    foreach (var connectionProfile in connectionProfiles)
                    {
                        connectionProfileName += " " + connectionProfile.ToString();
                    }
                    var connectName = string.Empty;

                    try
                    {
                        DateTime startTime = DateTime.Now;
                        DataRepository dataRepo = new DataRepository();
                        var workingHours = await dataRepo.LocationHours(1);
                        // Elapsed milliseconds around the single request, for example 230.5. A
                        // reply counts as connected only when it holds exactly seven entries.
                        double totalTime = (DateTime.Now - startTime).TotalMilliseconds;

                        if (workingHours != null && workingHours.Count == 7)
                        {
                            connectName = string.Format("Connected to Lordanex - Speed: {0}ms", totalTime);
                        }
                    }
                    catch (Exception ex)
                    {
                        connectName = "Exception connecting to Lordanex:" + ex.Message;
                    }

                    #region Do Something

                    // App.LastDataErrorMessage may come from this call or an earlier one. Only the
                    // two host-name failure texts lead to the check-internet page; any other error
                    // just clears the busy overlay.
                    if (!string.IsNullOrEmpty(App.LastDataErrorMessage))
                    {
                        if (App.LastDataErrorMessage.Contains("No such host is known") || App.LastDataErrorMessage.Contains("Name or service not known"))
                        {
                            await Shell.Current.GoToAsync("checkinternetpage");
                        }
                    }

                    #endregion

                    App.ShowHideBusy(false, "Processing...");
                });
            }
        }

        /// <summary>
        /// Starts a session on behalf of another person id, tagging the device record "Clone".
        /// App.Session is replaced only on success; on failure it keeps its previous value and
        /// false is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CloneSession(int clonePersonId)
        {
            var returnResult = false;

            var deviceInfo = App.GetDeviceInfo();
            deviceInfo.Comment = "Clone";
            var result = await _dataRepo.CloneSessionInit(deviceInfo, clonePersonId);
            if (result != null && result.Session != null)
            {
                App.Session = result.Session;
                returnResult = true;
            }

            return returnResult;
        }

        /// <summary>
        /// Sets timmer to enable link to generate a new sms code again
        /// </summary>
        private void SetSendCodeAgainVisible()
        {
            // The link is hidden at once, and the timer waits SendCodeAgainTime seconds as read
            // now. The doubling inside the callback therefore only lengthens the next wait.
            this.IsSendCodeAgainVisible = false;
            Device.StartTimer(new TimeSpan(0, 0, SendCodeAgainTime), () =>
            {
                // Runs once: the next wait starts with the next code sent.
                IsSendCodeTimerRunning = false;
                // If there is no session when the timer fires, the link stays hidden, an alert is
                // shown instead, and the wait is not doubled.
                if (App.Session != null)
                {
                   IsSendCodeAgainVisible = true;
                   SendCodeAgainTime += SendCodeAgainTime;
                }
                else
                {
                    App.Alert("Data Error:003", "Please contact Lordanex", "CLOSE");
                }
                return  IsSendCodeTimerRunning;
            });
        }

        /// <summary>
        /// Validate user password/sms number or clone account
        /// </summary>
        /// <param name="isClone"></param>
        /// <returns></returns>
        public bool ValidateUser(bool? isClone = false)
        {
            //check password token if it is valid
            if (!string.IsNullOrEmpty(PasswordToken) || isClone.Value)
            {
                // App.Session must be set before this runs, since it is read here even when
                // isClone is true. The typed text is accepted if it equals either the session's
                // SMS code or its web password; a clone skips the comparison. Passing null for
                // isClone throws at .Value.
                if (App.Session.PasswordToken == PasswordToken || App.Session.Password == PasswordToken || isClone.Value)
                {
                    // Activation and the server clock offset come first; InitServerTime blocks
                    // until the server time arrives.
                    App.SessionActivate();
                    InitServerTime();
                    App.IsMessageAsAlert = true;
                    if (!isClone.Value)
                    {
                        WarningTextCode = string.Empty;
                    }

                    //ensure flyout menu is closed
                    Shell.Current.FlyoutIsPresented = false;
                    //refresh menu
                    MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "ShellMenuUpdate", Message = "ShellMenuUpdate" }, "UserInterfaceTaskMessage");
                    
                    App.SessionGetActiveLocation(false);

                    //Default home page
                    Device.BeginInvokeOnMainThread(async () => {
                        // Navigation is queued to the main thread, and the method goes on to clear
                        // the fields below without waiting for it.
                        await Shell.Current.GoToAsync("///home");
                    });                    
                }
                else
                {
                    this.IsWarningTextCodeVisible = true;
                    this.WarningTextCode = "Code does NOT match!";
                    return false;
                }
            }
            else
            {
                this.IsWarningTextCodeVisible = true;
                this.WarningTextCode = "You must enter a code!";
                return false;
            }

            //clear fields
            if (!isClone.Value)
            {
                // Clearing MobileNumber and PasswordToken logs nothing because their setters skip
                // empty values. PasswordTokenText is left at "NEED A CODE?" while the entry is
                // hidden, so the next HaveCode tap takes its closing branch and resets the label
                // to "HAVE A CODE".
                this.MobileNumber = string.Empty;
                this.PasswordToken = string.Empty;
                this.PasswordTokenText = "NEED A CODE?";
                IsPasswordTokenVisible = false;
                IsMobileNumberEnabled = true;
                this.BusyMessage = "Account validated!";
                this.IsBusy = false;
            }           
            return true;
        }

        /// <summary>
        /// bClear true means a code was issued: the fail count is reset through the field rather
        /// than the property, the code entry is shown and the mobile field is locked. bClear false
        /// counts a failure and restores the number-entry state.
        /// </summary>
        private void SetUserMessage(bool bClear)
        {
            if (bClear)
            {
                this._generateTokenFailCount = 0;
                this.WarningTextMobile = string.Empty;
                IsPasswordTokenVisible = true;
                IsMobileNumberEnabled = false;
                return;
            }

            // For example, three failed requests in a row show the third message; the fourth and
            // every later one show the default message.
            this.GenerateTokenFailCount++;

            switch (this.GenerateTokenFailCount)
            {
                case 1:
                    this.WarningTextMobile = "Your number might not be active or in our system, please try again!";
                    break;
                case 2:
                    this.WarningTextMobile = "Your number is still NOT active or in our system, you want to try again?";
                    break;
                case 3:
                    this.WarningTextMobile = "Might be a good time to call our support, still can't find you...";
                    break;
                default:
                    this.WarningTextMobile = "Your number might not be active or in our system. If you are NOT a customer please schedule a demo!";
                    break;
            }

            // The chosen warning is logged before the mobile field is cleared, and the focus
            // request moves the cursor back to the mobile field.
            this.ErrorLog.Add(WarningTextMobile);
            this.MobileNumber = string.Empty;
            IsPasswordTokenVisible = false;
            IsMobileNumberEnabled = true;

            MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "FocusMobileNumber" }, "UserInterfaceTaskMessage");
        }

        /// <summary>
        /// Sets the client/device now time against servers now time depending on the offset in relation to UTC
        /// </summary>
        private void InitServerTime()
        {
            // Uses the first location's TimeOffset. With no location, or an empty reply, the App
            // offset values are left as they were. The call blocks on .Result until the server
            // answers.
            var loc = App.Session.Locations.FirstOrDefault();
            if (loc != null)
            {
                var servertime = _funcRepo.ServerTime(loc.TimeOffset).Result;
                if (!string.IsNullOrEmpty(servertime))
                {
                    // Quote characters are stripped before parsing, and RoundtripKind keeps any
                    // UTC or offset marker in the text. A reply that does not parse throws here.
                    var serverNow = DateTime.Parse(servertime.Replace("\"", ""), null, DateTimeStyles.RoundtripKind);
                    var clientTime = App.GetServerTime();                    

                    // Differences under one minute either way count as in sync. For example,
                    // client 10:00:40 against server 10:00:00 gives a zero offset with the after
                    // flag true.
                    if ((clientTime - serverNow).Duration() < TimeSpan.FromMinutes(1))
                    {
                        App.IsServerClientOffsetAfter = true;
                        App.ServerClientOffset = new TimeSpan(0, 0, 0, 0);                      
                        return;
                    }

                    // Client ahead, for example client 10:05 against server 10:00, gives the flag
                    // false and an offset of five minutes. Client behind gives the flag true with
                    // the positive difference.
                    if (clientTime > serverNow)
                    { //client is ahead of server
                        App.IsServerClientOffsetAfter = false;
                        App.ServerClientOffset = (serverNow - clientTime).Duration();
                        return;
                    }

                    if (clientTime < serverNow)
                    { //client is behind of server - add time to difference
                        App.IsServerClientOffsetAfter = true;
                        App.ServerClientOffset = (serverNow - clientTime).Duration();
                    }                                 
                }
            }        
        }

        /// <summary>
        /// Gets the location message
        /// </summary>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<string> GetLocationMessageAsync()
        {
            // Returns an empty string when no last-known location exists. Every exception becomes
            // a short text, so this never throws. Only the cached location is read; no new fix is
            // requested.
            string locationOut = string.Empty;
            try
            {
                var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    locationOut = $"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}";
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                // Handle not supported on device exception
                locationOut = "Location not supported on device";
            }
            catch (FeatureNotEnabledException ex)
            {
                // Handle not enabled on device exception
                locationOut = "Location not enabled on device";
            }
            catch (PermissionException ex)
            {
                // Handle permission exception
                locationOut = "Location permission exception";
            }
            catch (Exception ex)
            {
                // Unable to get location
                locationOut = "Unable to get location";
            }

            return locationOut;
        }

        /// <summary>
        /// Creates simple formatted html log of device and location
        /// </summary>
        /// <returns></returns>
        private string GenerateHtmlLog()
        {
            //create table string log
            string table = string.Empty;
            // Produces plain-text lines ending in CRLF, in this order: version, build, API path, a
            // Wi-Fi line followed by a blank line, screen size and density, location, then the
            // activity log.
            table += "Current Version " + Xamarin.Essentials.VersionTracking.CurrentVersion + "\r\n";
            table += "Current Build " + Xamarin.Essentials.VersionTracking.CurrentBuild + "\r\n";
            table += "Api Path " +  App.ApiPath + "\r\n";

            var profiles = Xamarin.Essentials.Connectivity.ConnectionProfiles;
            // Wi-Fi is reported whenever it is among the active profiles, even if other profiles
            // are present too.
            if (profiles.Contains(ConnectionProfile.WiFi))
            {
                // Active Wi-Fi connection.
                table += "Active Wi-Fi connection" + "\r\n" + "\r\n";
            }
            else
            {
                table += "Not Wi-Fi connection" + "\r\n" + "\r\n";
            }

            var mainDisplayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            var width = mainDisplayInfo.Width;
            var height = mainDisplayInfo.Height;
            var density = mainDisplayInfo.Density;
            table += $"Screen:{width}x{height} - {density}" + "\r\n";

            // The location lookup runs on the thread pool, and Wait blocks until it has appended
            // its line, so the location always comes before the "Log:" header.
            var task = Task.Run(async () => {
                //add location data if available
                var locationMessage = await this.GetLocationMessageAsync();
                table += "Location:" + locationMessage + "\r\n";
            });
            task.Wait();

            //add errors
            table += "Log:" + "\r\n";
            // These entries are added to ErrorLog itself, so every later send repeats them, and
            // the session lines are appended again on each call.
            if (ErrorLog.Count == 0)
            {
                ErrorLog.Add("Nothing to log");
            }

            if (App.Session != null)
            {
                ErrorLog.Add("Session is NOT null");
                ErrorLog.Add("Users Cell:" + App.Session.Cell);
            }

            foreach (var logEntry in ErrorLog)
            {

                // Null or empty entries are skipped.
                if (!string.IsNullOrEmpty(logEntry))
                {
                    table += logEntry + "\r\n";
                }
            }
            return table;
        }

        /// <summary>
        /// Acts only with a session. The SMS is sent only when the session has at least one
        /// location, but the resend timer restarts either way, with the wait already doubled by
        /// earlier firings.
        /// </summary>
        private async void OnSendCodeClicked(object obj)
        {
            if (App.Session != null)
            {
                if (App.Session.Locations.FirstOrDefault() != null)
                {
                    FunctionRepository funcRepo = new FunctionRepository();
                    // Resends the session's existing PasswordToken to the session's cell rather
                    // than requesting a new code.
                    await funcRepo.SendSms(new SmsDto { MobileNumber = App.Session.Cell, Token = App.Session.PasswordToken });
                }

                this.IsSendCodeTimerRunning = true;
                this.SetSendCodeAgainVisible();
            }
        }
    }//end class
}//end namespace
