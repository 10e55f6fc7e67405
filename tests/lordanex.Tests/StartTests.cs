using System;
using Lordanex.Host;
using lordanex.Models;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J1: the Android start through the launcher, the permission requests and the routing.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Start_without_session_opens_login_and_logs_the_permission_results()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).Send("screen", "go ///loading", "screen").Finish();

                Assert.Contains(lines, l => l.StartsWith("[nav] ") && l.EndsWith("/login LoginPage"));
                Assert.Contains("[screen] //loading/login LoginPage (LoginViewModel)", lines);
                Assert.Contains("  PasswordTokenText = HAVE A CODE", lines);
                Assert.Contains("[screen] //loading LoadingPage (ShellViewModel)", lines);
                Assert.Contains(lines, l => l.StartsWith("[log] ") && l.EndsWith("Android Permission ACCESS_COARSE_LOCATION Granted"));
                Assert.Contains(lines, l => l.StartsWith("[log] ") && l.EndsWith("Android Permission ACCESS_FINE_LOCATION Granted"));
                Assert.Contains("[permission] granted android.permission.ACCESS_COARSE_LOCATION, android.permission.ACCESS_FINE_LOCATION, android.permission.POST_NOTIFICATIONS", lines);
                Assert.DoesNotContain(lines, l => l.StartsWith("[permission] cancelled"));
                Assert.Contains("[license] Syncfusion license key refused", lines);
            }
        }

        /// <summary>
        /// The activity started again while the process keeps a signed-in session (as Android
        /// does after the app was left) opens the list. The phone runs in this test's process.
        /// </summary>
        [Fact]
        public void Start_with_signed_in_session_opens_home()
        {
            using (var server = new StubServer())
            {
                Environment.SetEnvironmentVariable("LORDANEX_API_PATH", server.ApiPath);
                var session = new DataRepository().SessionInit(new DeviceInfoDto { Comment = "Login" }, "5555550201", false).Result.Session;
                session.IsAuthenticated = true;
                App.Session = session;

                var lines = new PhoneHost(null).Start();

                Assert.Contains("[nav] //home ViewPage", lines);
            }
        }
    }
}
