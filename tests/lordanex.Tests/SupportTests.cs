using System.IO;
using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J18 support, J21 diagnostics and J22 the connection-help, update-app, loading and
    /// refresh-login pages.
    /// </summary>
    public class SupportTests : IClassFixture<StubServer>
    {
        /// <summary>
        /// A single server is shared by every test in this class. Server-side checks must therefore
        /// ignore lines written by other tests.
        /// </summary>
        private readonly StubServer server;

        public SupportTests(StubServer server)
        {
            this.server = server;
        }

        [Fact]
        public void Support_page_shows_the_summary_and_its_tools_and_pages_run()
        {
            // The line count is taken before login, so WaitFor matches only lines this test
            // causes.
            var after = server.LineCount;
            var lines = new Phone(server).LogIn(server, "5555550201")
                .Send("go SUPPORT", "screen", "tap CallSupportCommand", "tap EmailSupportCommand", "tap SendSupportLogCommand")
                .Send("tap AndroidCommand", "tap BackCommand", "go SUPPORT", "tap WelcomeScreenCommand", "screen", "tap BackCommand", "go guidelinespage", "screen")
                .Finish();

            var support = Phone.Screens(lines)[0];
            Assert.Contains("  CurrentLocationName = Harbor Motors", support);
            Assert.Contains("  CurrentListName = Sales", support);
            Assert.Contains("  MobileRemoveOtherRole = Manager", support);
            Assert.Contains("[launcher] open tel:18005550100", lines);
            Assert.Contains("[email] to=mobilesupport@support.example subject=Lordanex Support (", lines);
            Assert.Contains("[toast]  Log sent", lines);
            // The log reaches the server after the "Log sent" toast, so these checks poll with
            // WaitFor instead of asserting once.
            server.WaitFor(l => l.StartsWith("[support] to mobilesupport@support-desk.example: Lordanex log James Carter"), after);
            server.WaitFor(l => l.StartsWith("[support]   ") && l.EndsWith("*** Command Send Support Log"), after);
            var android = lines.IndexOf("[nav] //D_FAULT_ShellContent32/androidlinkpage AndroidLinkPage");
            // Back from the Android link page goes to home, not to the support page it was opened
            // from.
            Assert.Equal("[nav] //home ViewPage", lines.Skip(android + 1).First(l => l.StartsWith("[nav] ")));
            Assert.Contains("[web] webViewFrame: https://wiki.helpcenter.example/mobilerep/", lines);
            Assert.Contains("[web] webViewFrame: https://wiki.queue-rules.example/guideline/?Reps=2&Grace=5&Rot=15", lines);
        }

        [Fact]
        public void Diagnose_tests_location_session_and_server_refreshes_the_session_and_stops_when_left()
        {
            var after = server.LineCount;
            // The GPS fix is set before opening diagnostics so the location check can pass. The
            // 10-second wait after leaving gives room for any further checks to appear.
            var lines = new Phone(server).LogIn(server, "5555550202")
                .Send("gps 39.9612 -82.9988 0", "go diagnosepage", "tap RefreshLoginCommand", "wait 5000", "screen", "tap BackCommand", "wait 10000")
                .Finish();

            var diagnose = Phone.Screens(lines).Single();
            Assert.Contains("  LocationStatus = PASS", diagnose);
            Assert.Contains("  LordanexSessionStatus = PASS", diagnose);
            Assert.Contains("  ConnectionTestCount = 1", diagnose);
            Assert.Contains(diagnose, l => l.Contains("\"LogEntry\":\"   Current Location: Harbor Motors\""));
            Assert.Contains(diagnose, l => l.Contains("\"LogEntry\":\"   Lordanex API:  WiFi : "));
            Assert.Contains(diagnose, l => l.Contains("\"LogEntry\":\"   Google: Name or service not known"));
            server.WaitFor(l => l == "[api] POST /api/v1/user/5555550202/session/False/init -> 200", after);
            // Only one hours request is allowed in the whole run. This shows the checks stop once
            // the page is left.
            Assert.Equal(1, server.Lines(after).Count(l => l.StartsWith("[api] GET /api/v1/location/1/hours")));
        }

        [Fact]
        public void Host_lookup_failure_opens_the_connection_page_and_the_retry_works_once_the_network_is_back()
        {
            var lines = new Phone(server).LogIn(server, "5555550203")
                .Send("go SUPPORT", "network off", "tap SendSupportLogCommand", "screen", "network on", "back", "tap SendSupportLogCommand")
                .Send("go refreshloginpage", "screen")
                .Finish();

            Assert.Contains("[nav] //D_FAULT_ShellContent32/checkinternetpage CheckInternetPage", lines);
            Assert.Contains("  LastErrorMessage = MobileSupportMessage Name or service not known (no-network.invalid:80)", lines);
            // The first toast after the network comes back must be a success, with no failure left
            // over from the offline attempt.
            Assert.Equal("[toast]  Log sent", lines.SkipWhile(l => l != "[network] on").First(l => l.StartsWith("[toast]")));
            Assert.Contains("[screen] //D_FAULT_ShellContent32/refreshloginpage RefreshLoginPage (ShellViewModel)", lines);
        }

        [Fact]
        public void Code_request_to_a_server_whose_name_does_not_resolve_opens_the_connection_page()
        {
            // The ".invalid" top-level name is reserved and never resolves. Because there is no
            // login yet, the page opens under the login route.
            var lines = new Phone(server, "http://no-such-host.invalid/api/v1/").Send("set MobileNumber 5555550201", "tap LoginCommand").Finish();

            Assert.Contains("[nav] //loading/login/checkinternetpage CheckInternetPage", lines);
        }

        [Fact]
        public void Support_page_and_its_welcome_page_open_before_login_with_their_defaults()
        {
            var lines = new Phone(server).Send("go websupport", "screen", "tap WelcomeScreenCommand", "screen").Finish();

            Assert.Contains("  LastSyncDate = Never", Phone.Screens(lines)[0]);
            Assert.Contains("[web] webViewFrame: https://wiki.helpcenter.example/mobilemgr/", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("[crash]") || l.StartsWith("[host]"));
        }

        [Fact]
        public void Inactive_profile_gets_its_own_text_on_the_update_page()
        {
            var seed = Path.Combine(Path.GetTempPath(), "lordanex-seed-inactive.json");
            // This is a plain text replace, so it depends on seed.json containing exactly
            // "\"droid\": 1" with that spacing. Writing to a temp file and starting a separate
            // server keeps the shared fixture on the stock seed.
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(Paths.Built("stubs/Server"), "seed.json")).Replace("\"droid\": 1", "\"droid\": 99999"));
            using (var inactive = StubServer.WithSeed(seed))
            {
                var lines = new Phone(inactive).LogIn(inactive, "5555550201")
                    .Send("screen", "tap UpdateCommand", "tap CancelCommand", "yes")
                    .Finish();

                Assert.Contains("[label] lblUpgradeText: Your profile is no longer active, contact support if this is not correct", lines);
                Assert.Contains("[browser] open https://play.google.com/store/apps/details?id=PLAY_STORE_APP_ID&rdid=PLAY_STORE_APP_ID", lines);
                Assert.Contains("[nav] //home ViewPage", lines);
            }
        }
    }
}
