// Stand-in for Android's launcher and the phone's touch screen: starts the head's MainLauncher
// activity, keeps its main thread running and carries out one console command at a time, each
// followed by a wait until the app settles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Firebase.Messaging;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using HubMessage = WindowsAzure.Messaging.NotificationHubs.NotificationMessage;
using NotificationHubs = WindowsAzure.Messaging.NotificationHubs.NotificationHub;

namespace Lordanex.Host
{
    /// <summary>
    /// One phone per process: Start() launches the app, Execute(line) runs a command and returns the
    /// lines shown meanwhile. Console output of the whole process is captured (Output), and echoed
    /// to the writer given, if any.
    /// </summary>
    public sealed class PhoneHost
    {
        /// <summary>
        /// The push token the messaging service hands the app on its first start.
        /// </summary>
        public const string PushToken = "stand-in-fcm-token";

        private const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        private readonly Assembly headAssembly;
        private readonly ConsoleCapture capture;
        private MainThread mainThread;
        private Activity activity;
        private FirebaseMessagingService messagingService;
        private bool inBackground;
        private int mark;

        /// <summary>
        /// Launches the head assembly lordanex.Droid.
        /// </summary>
        public PhoneHost(System.IO.TextWriter echo)
            : this(Assembly.Load(new AssemblyName("lordanex.Droid")), echo)
        {
        }

        public PhoneHost(Assembly headAssembly, System.IO.TextWriter echo)
        {
            this.headAssembly = headAssembly;
            capture = new ConsoleCapture(echo);
            QuietMilliseconds = 300;
            TimerHorizonMilliseconds = 2000;
            SettleTimeoutMilliseconds = 30000;
            AnswerMilliseconds = 1000;
        }

        /// <summary>
        /// How long after the last HTTP answer the app still counts as busy with it.
        /// </summary>
        public int AnswerMilliseconds { get; set; }

        /// <summary>
        /// How long the main thread must stay idle, with no HTTP request in flight, for the app to
        /// count as settled.
        /// </summary>
        public int QuietMilliseconds { get; set; }

        /// <summary>
        /// A timer's first tick due within this time is waited for before settling.
        /// </summary>
        public int TimerHorizonMilliseconds { get; set; }

        public int SettleTimeoutMilliseconds { get; set; }

        /// <summary>
        /// Every line printed since Start.
        /// </summary>
        public IReadOnlyList<string> Output
        {
            get { return capture.Lines; }
        }

        public bool HasQuit { get; private set; }

        /// <summary>
        /// As Android's launcher: creates the activity marked MainLauncher and runs OnCreate (no
        /// saved state), OnStart and OnResume on the main thread; then the messaging service gets
        /// the device's push token. Returns the lines shown until the app settles.
        /// </summary>
        public IReadOnlyList<string> Start()
        {
            if (MainThread.Current != null)
            {
                throw new InvalidOperationException("A phone has already started in this process; Xamarin.Forms keeps one app per process.");
            }

            capture.Install();
            NetworkActivity.Start();
            PhoneNetwork.Install();
            mainThread = MainThread.Start();

            var activityType = FindLauncherActivity();
            mainThread.Invoke(() =>
            {
                activity = (Activity)Activator.CreateInstance(activityType);
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
            });

            OnMessagingThread(service => service.OnNewToken(PushToken));
            Settle();
            return TakeLines();
        }

        /// <summary>
        /// Runs one command (see GAPS.md 2.1) and returns the lines shown until the app settles.
        /// </summary>
        public IReadOnlyList<string> Execute(string line)
        {
            var words = Tokenize(line ?? string.Empty);
            if (words.Count == 0)
            {
                return TakeLines();
            }

            var command = words[0].ToLowerInvariant();
            var arguments = words.Skip(1).ToList();
            switch (command)
            {
                case "quit":
                    HasQuit = true;
                    return TakeLines();
                case "wait":
                    int milliseconds;
                    if (arguments.Count == 1 && int.TryParse(arguments[0], out milliseconds))
                    {
                        Thread.Sleep(milliseconds);
                    }
                    else
                    {
                        Console.WriteLine("[host] usage: wait MS");
                    }
                    break;
                case "push":
                    Push(arguments);
                    break;
                case "gps":
                    Gps(arguments);
                    break;
                case "network":
                    if (arguments.Count == 1 && (arguments[0] == "on" || arguments[0] == "off"))
                    {
                        PhoneNetwork.Switch(arguments[0] == "on");
                    }
                    else
                    {
                        Console.WriteLine("[host] usage: network on|off");
                    }
                    break;
                default:
                    mainThread.Invoke(() => OnMainThread(command, arguments, line));
                    break;
            }

            Settle();
            return TakeLines();
        }

        /// <summary>
        /// Waits until the main thread has been idle for QuietMilliseconds with no HTTP request in
        /// flight or just answered and no timer's first tick due within TimerHorizonMilliseconds.
        /// </summary>
        public void Settle()
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(SettleTimeoutMilliseconds);
            while (DateTime.UtcNow < deadline)
            {
                // An answer is read and handed on off the main thread (ConfigureAwait(false)), so
                // the app gets AnswerMilliseconds after the last one, with no work queued.
                if (NetworkActivity.InFlight == 0 && NetworkActivity.SinceLastAnswer >= AnswerMilliseconds
                    && ThreadPool.PendingWorkItemCount == 0 && mainThread.IsSettled(QuietMilliseconds, TimerHorizonMilliseconds))
                {
                    return;
                }
                Thread.Sleep(10);
            }
        }

        private void OnMainThread(string command, List<string> arguments, string line)
        {
            try
            {
                switch (command)
                {
                    case "screen":
                        ScreenPrinter.Print(FormsPlatform());
                        break;
                    case "set":
                        Set(arguments, line);
                        break;
                    case "tap":
                        Tap(arguments, line);
                        break;
                    case "go":
                        if (arguments.Count < 1)
                        {
                            Console.WriteLine("[host] usage: go ROUTE | FLYOUT TITLE");
                            break;
                        }
                        Go(RestOfLine(line, 1));
                        break;
                    case "back":
                        var formsActivity = activity as FormsAppCompatActivity;
                        if (!inBackground && (formsActivity == null || !formsActivity.PerformBackPressed()))
                        {
                            // Android 12 and later move a root activity's task to the background.
                            inBackground = true;
                            activity.PerformPauseStop();
                            Console.WriteLine("[back] not handled: the app goes to the background");
                        }
                        break;
                    case "open":
                        if (inBackground)
                        {
                            inBackground = false;
                            Console.WriteLine("[open] the app comes back to the foreground");
                            activity.PerformRestart();
                        }
                        break;
                    case "yes":
                    case "no":
                    case "pick":
                        var error = PopupManager.Answer(command, arguments.Count > 0 ? string.Join(" ", arguments) : null);
                        if (error != null)
                        {
                            Console.WriteLine("[host] " + error);
                        }
                        break;
                    default:
                        Console.WriteLine("[host] unknown command: " + command);
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[host] " + command + " failed: " + ex.GetBaseException().Message);
            }
        }

        /// <summary>
        /// go ROUTE, or the title of a flyout item shown, which is selected as a touch on the
        /// flyout selects it.
        /// </summary>
        private static async void Go(string route)
        {
            try
            {
                var item = Shell.Current.FlyoutBehavior != FlyoutBehavior.Flyout ? null : Shell.Current.Items.FirstOrDefault(i => i.IsVisible && i.FlyoutItemIsVisible && string.Equals(i.Title, route, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                {
                    ((IShellController)Shell.Current).OnFlyoutItemSelected(item);
                    return;
                }
                await Shell.Current.GoToAsync(route);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[host] go " + route + " failed: " + ex.Message);
            }
        }

        /// <summary>
        /// set NAME VALUE: the value is the rest of the line, converted to the property's type.
        /// </summary>
        private void Set(List<string> arguments, string line)
        {
            if (arguments.Count < 1)
            {
                Console.WriteLine("[host] usage: set NAME VALUE");
                return;
            }

            var context = BindingContext();
            var property = context.GetType().GetProperty(arguments[0], BindingFlags.Public | BindingFlags.Instance);
            if ((property == null || !property.CanWrite) && SetElement(arguments[0], RestOfLine(line, 2)))
            {
                return;
            }
            if (property == null || !property.CanWrite)
            {
                Console.WriteLine("[host] " + context.GetType().Name + " has no settable property " + arguments[0]);
                return;
            }

            var value = ScreenPrinter.Convert(RestOfLine(line, 2), property.PropertyType);
            try
            {
                property.SetValue(context, value);
            }
            catch (TargetInvocationException ex)
            {
                PrintCrash(ex.InnerException);
            }
        }

        /// <summary>
        /// tap COMMAND [@COLLECTION[i] | TEXT]: executes the command with item i of the collection,
        /// or the text, or nothing, as its parameter; a command that cannot execute is not run.
        /// </summary>
        private void Tap(List<string> arguments, string line)
        {
            if (arguments.Count < 1)
            {
                Console.WriteLine("[host] usage: tap COMMAND [@COLLECTION[i] | TEXT]");
                return;
            }

            var context = BindingContext();
            if (arguments[0].StartsWith("@", StringComparison.Ordinal))
            {
                TapRow(context, arguments[0].Substring(1));
                return;
            }
            var property = context.GetType().GetProperty(arguments[0], BindingFlags.Public | BindingFlags.Instance);
            var shell = FormsPlatform().RootPage as Shell;
            if (property == null && shell != null && shell.BindingContext != null && shell.BindingContext.GetType().GetProperty(arguments[0]) != null)
            {
                context = shell.BindingContext;
                property = context.GetType().GetProperty(arguments[0]);
            }
            var command = property == null ? null : property.GetValue(context) as System.Windows.Input.ICommand;
            if (command == null && arguments.Count == 2 && arguments[1].StartsWith("@", StringComparison.Ordinal))
            {
                TapInRow(context, arguments[0], arguments[1].Substring(1));
                return;
            }
            if (command == null && TapElement(RestOfLine(line, 1)))
            {
                return;
            }
            if (command == null)
            {
                Console.WriteLine("[host] " + context.GetType().Name + " has no command " + arguments[0]);
                return;
            }

            object parameter = null;
            var text = RestOfLine(line, 2);
            if (text.StartsWith("@", StringComparison.Ordinal))
            {
                parameter = ScreenPrinter.Item(context, text.Substring(1));
                Swipe(context, text.Substring(1), parameter);
            }
            else if (text.Length > 0)
            {
                parameter = text;
            }

            if (!command.CanExecute(parameter))
            {
                Console.WriteLine("[host] " + arguments[0] + " cannot execute");
                return;
            }
            try
            {
                command.Execute(parameter);
            }
            catch (Exception ex)
            {
                PrintCrash(ex);
            }
        }

        /// <summary>
        /// Touches a view of the page shown: a button by its x:Name or text, the image button of a
        /// control named by its x:Name or type, or the view with a tap gesture at or around a view
        /// named by its x:Name.
        /// </summary>
        private bool TapElement(string name)
        {
            var page = FormsPlatform() == null ? null : FormsPlatform().ShownPage;
            var views = page == null ? new List<Element>() : ScreenPrinter.Descendants(page).ToList();
            var named = page == null ? null : page.FindByName<Element>(name) ?? views.FirstOrDefault(e => e.GetType().Name == name);
            var header = FormsPlatform() == null ? null : FormsPlatform().FlyoutHeader;
            if (named == null && header != null)
            {
                named = ScreenPrinter.Descendants(header).FirstOrDefault(e => e.GetType().Name == name);
                views.AddRange(ScreenPrinter.Descendants(header));
            }
            var button = named as Button ?? views.OfType<Button>().FirstOrDefault(b => string.Equals(b.Text, name, StringComparison.OrdinalIgnoreCase) && IsShown(b));
            if (button != null)
            {
                ((IButtonController)button).SendClicked();
                return true;
            }

            var imageButton = named == null ? null : ScreenPrinter.Descendants(named).OfType<ImageButton>().FirstOrDefault(b => b.IsVisible);
            if (imageButton != null)
            {
                ((IButtonController)imageButton).SendClicked();
                return true;
            }

            return named != null && Tap(ScreenPrinter.Descendants(named).Concat(Ancestors(named)));
        }

        /// <summary>
        /// Touches the first of the views that has a tap gesture; false when none has.
        /// </summary>
        private static bool Tap(IEnumerable<Element> views)
        {
            var view = views.OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            if (view == null)
            {
                return false;
            }
            foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                gesture.SendTapped(view);
            }
            return true;
        }

        /// <summary>
        /// A row's command is reached by swiping the row open: when the list showing the collection
        /// draws its rows as swipe views, the item's row is made and its swipe started first.
        /// </summary>
        private void Swipe(object context, string reference, object item)
        {
            var row = ListShowing(context, reference) is ItemsView list ? RowOf(list, item) as SwipeView : null;
            if (row != null)
            {
                ((ISwipeViewController)row).SendSwipeStarted(new SwipeStartedEventArgs(SwipeDirection.Right));
            }
        }

        /// <summary>
        /// tap TEXT @COLLECTION[i]: touches the button showing TEXT in the row of item i of the
        /// list that shows the collection.
        /// </summary>
        private void TapInRow(object context, string text, string reference)
        {
            var item = ScreenPrinter.Item(context, reference);
            var list = ListShowing(context, reference);
            var row = list is ListView listView ? (((ITemplatedItemsView<Cell>)listView).TemplatedItems[IndexOf(listView, item)] as ViewCell)?.View
                : list is ItemsView itemsView ? RowOf(itemsView, item) : null;
            var button = row == null ? null : ScreenPrinter.Descendants(row).OfType<Button>().FirstOrDefault(b => b.IsVisible && string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));
            if (button == null)
            {
                Console.WriteLine("[host] no button " + text + " in the row of " + reference);
                return;
            }
            ((IButtonController)button).SendClicked();
        }

        /// <summary>
        /// A view is on the screen when it and every view around it is visible.
        /// </summary>
        private static bool IsShown(VisualElement view)
        {
            return view.IsVisible && Ancestors(view).OfType<VisualElement>().All(v => v.IsVisible);
        }

        private static IEnumerable<Element> Ancestors(Element element)
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
            {
                yield return parent;
            }
        }

        /// <summary>
        /// The view of the page shown that lists the collection COLLECTION[i] names: a list, or a
        /// calendar showing it as its events.
        /// </summary>
        private Element ListShowing(object context, string reference)
        {
            var items = context.GetType().GetProperty(reference.Substring(0, reference.IndexOf('['))).GetValue(context);
            return ScreenPrinter.Descendants(FormsPlatform().ShownPage).FirstOrDefault(e => (e as ItemsView)?.ItemsSource == items || (e as ListView)?.ItemsSource == items || (e as SfCalendar)?.DataSource == items);
        }

        /// <summary>
        /// The row the list draws for the item, made from its template as the list makes it.
        /// </summary>
        private static View RowOf(ItemsView list, object item)
        {
            var row = list.ItemTemplate == null ? null : list.ItemTemplate.CreateContent() as View;
            if (row != null)
            {
                row.Parent = list;
                row.BindingContext = item;
            }
            return row;
        }

        private static int IndexOf(ListView list, object item)
        {
            return list.ItemsSource.Cast<object>().ToList().IndexOf(item);
        }

        /// <summary>
        /// tap @COLLECTION[i]: touches the row of item i in the list that shows that collection: it
        /// selects the row, or taps the row's view where the list selects nothing (or it taps the
        /// event i listed in the calendar that shows the collection).
        /// </summary>
        private void TapRow(object context, string reference)
        {
            var item = ScreenPrinter.Item(context, reference);
            var list = ListShowing(context, reference);
            var row = list is SelectableItemsView { SelectionMode: SelectionMode.None } itemsView ? RowOf(itemsView, item) : null;
            if (list is SfCalendar calendar)
            {
                calendar.TapInlineEvent((CalendarInlineEvent)item);
            }
            else if (row != null)
            {
                // A list that selects nothing reacts to the tap gesture of the row's view.
                Tap(ScreenPrinter.Descendants(row));
            }
            else if (list is SelectableItemsView selectable)
            {
                selectable.SelectedItem = item;
            }
            else if (list is ListView listView)
            {
                listView.SelectedItem = item;
                ((IListViewController)listView).NotifyRowTapped(IndexOf(listView, item), null);
            }
            else
            {
                Console.WriteLine("[host] no list on the page shows " + reference);
            }
        }

        /// <summary>
        /// Types into an entry or picks a picker's item, found by its x:Name on the page shown.
        /// </summary>
        private bool SetElement(string name, string value)
        {
            var page = FormsPlatform() == null ? null : FormsPlatform().ShownPage;
            var element = page == null ? null : page.FindByName<Element>(name);
            if (element is Picker picker && picker.Items.Contains(value))
            {
                picker.SelectedIndex = picker.Items.IndexOf(value);
                return true;
            }
            if (element is InputView input)
            {
                // The soft keyboard is up while the user types.
                activity.Window.DecorView.SetSoftKeyboard(true);
                input.Text = value;
                activity.Window.DecorView.SetSoftKeyboard(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The Forms platform of the launched activity, once it has loaded an application.
        /// </summary>
        private Platform FormsPlatform()
        {
            var formsActivity = activity as FormsAppCompatActivity;
            return formsActivity == null ? null : formsActivity.Platform;
        }

        private object BindingContext()
        {
            var page = FormsPlatform() == null ? null : FormsPlatform().ShownPage;
            if (page == null || page.BindingContext == null)
            {
                throw new InvalidOperationException("the page shown has no binding context");
            }
            return page.BindingContext;
        }

        /// <summary>
        /// gps LAT LON SPEED: a fix from the GPS provider, delivered to the location listeners and
        /// kept as the last known location.
        /// </summary>
        private void Gps(List<string> arguments)
        {
            double latitude;
            double longitude;
            double speed;
            if (arguments.Count != 3
                || !double.TryParse(arguments[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(arguments[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)
                || !double.TryParse(arguments[2], NumberStyles.Float, CultureInfo.InvariantCulture, out speed))
            {
                Console.WriteLine("[host] usage: gps LAT LON SPEED");
                return;
            }

            var fix = new Android.Locations.Location(LocationManager.GpsProvider)
            {
                Latitude = latitude,
                Longitude = longitude,
                Speed = (float)speed
            };
            Xamarin.Essentials.Geolocation.SetLastKnownLocation(new Xamarin.Essentials.Location(latitude, longitude));
            var locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            locationManager.ReportLocation(fix);
        }

        /// <summary>
        /// push MSGTYPE TITLE BODY: the message as the messaging service delivers it, on its own
        /// thread: to the Notification Hubs listener, and to the app's Firebase service with the data
        /// title, body and msgtype.
        /// </summary>
        private void Push(List<string> arguments)
        {
            if (arguments.Count < 3)
            {
                Console.WriteLine("[host] usage: push MSGTYPE TITLE BODY (quote a title or body with spaces)");
                return;
            }

            var msgtype = arguments[0];
            var title = arguments[1];
            var body = string.Join(" ", arguments.Skip(2));
            var data = new Dictionary<string, string> { { "title", title }, { "body", body }, { "msgtype", msgtype } };

            OnWorkerThread(() => NotificationHubs.Deliver(new HubMessage(title, body, new Dictionary<string, string>(data))));
            OnMessagingThread(service => service.OnMessageReceived(new RemoteMessage(new Dictionary<string, string>(data))));
        }

        /// <summary>
        /// Android creates the service declared for MESSAGING_EVENT when it first has something to
        /// deliver, and calls it on a worker thread.
        /// </summary>
        private void OnMessagingThread(Action<FirebaseMessagingService> delivery)
        {
            var serviceType = headAssembly.GetTypes().FirstOrDefault(type =>
                typeof(FirebaseMessagingService).IsAssignableFrom(type)
                && type.GetCustomAttributes<IntentFilterAttribute>().Any(filter => filter.Actions.Contains(MessagingEvent)));
            if (serviceType == null)
            {
                return;
            }

            OnWorkerThread(() =>
            {
                if (messagingService == null)
                {
                    messagingService = (FirebaseMessagingService)Activator.CreateInstance(serviceType);
                }
                delivery(messagingService);
            });
        }

        private static void OnWorkerThread(Action work)
        {
            Task.Run(() =>
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    PrintCrash(ex);
                }
            }).Wait();
        }

        /// <summary>
        /// An exception the app lets escape would end it on a phone; here it is printed as one line
        /// (and in full on stderr) and the phone goes on.
        /// </summary>
        private static void PrintCrash(Exception ex)
        {
            MainThread.PrintCrash(ex);
        }

        private Type FindLauncherActivity()
        {
            var activityType = headAssembly.GetTypes().FirstOrDefault(type =>
                typeof(Activity).IsAssignableFrom(type)
                && type.GetCustomAttribute<ActivityAttribute>() != null
                && type.GetCustomAttribute<ActivityAttribute>().MainLauncher);
            if (activityType == null)
            {
                throw new InvalidOperationException(headAssembly.GetName().Name + " has no activity marked MainLauncher");
            }
            return activityType;
        }

        private IReadOnlyList<string> TakeLines()
        {
            var lines = capture.Lines;
            var taken = lines.Skip(mark).ToList();
            mark = lines.Count;
            return taken;
        }

        /// <summary>
        /// Everything after the first skip words of the line, as typed (without enclosing quotes).
        /// </summary>
        private static string RestOfLine(string line, int skip)
        {
            var rest = line.Trim();
            for (var i = 0; i < skip && rest.Length > 0; i++)
            {
                var space = rest.IndexOf(' ');
                rest = space < 0 ? string.Empty : rest.Substring(space + 1).TrimStart();
            }
            if (rest.Length >= 2 && rest[0] == '"' && rest[rest.Length - 1] == '"')
            {
                rest = rest.Substring(1, rest.Length - 2);
            }
            return rest;
        }

        /// <summary>
        /// Words split on spaces; a double-quoted word may hold spaces.
        /// </summary>
        private static List<string> Tokenize(string line)
        {
            var words = new List<string>();
            var i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }

                if (line[i] == '"')
                {
                    var end = line.IndexOf('"', i + 1);
                    if (end < 0)
                    {
                        end = line.Length;
                    }
                    words.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                    continue;
                }

                var start = i;
                while (i < line.Length && !char.IsWhiteSpace(line[i]))
                {
                    i++;
                }
                words.Add(line.Substring(start, i - start));
            }
            return words;
        }
    }
}
