using System.IO;
using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J2: the login page against the stub server.
    /// </summary>
    public class LoginTests : IClassFixture<StubServer>
    {
        /// <summary>
        /// One StubServer is shared by every test in this class, and xUnit may run them in any
        /// order.
        /// </summary>
        private readonly StubServer server;

        public LoginTests(StubServer server)
        {
            this.server = server;
        }

        [Fact]
        public void Rep_logs_in_with_the_code_sent_and_reaches_home()
        {
            var lines = new Phone(server).LogIn(server, "5555550201").Send("screen").Finish();

            // Push registration is tagged with the mobile number that logged in.
            Assert.Contains("[push] registered stand-in-fcm-token tags=5555550201", lines);
            Assert.Contains("[nav] //home ViewPage", lines);
            Assert.Contains("  SearchBarInfoData = {\"FriendlyName\":\"James Carter\",\"IsCurrentUserPresent\":false}", lines);
        }

        [Fact]
        public void Empty_number_unknown_number_and_wrong_code_are_refused()
        {
            // No LogIn here. Each group of steps must be refused in turn: empty number, unknown
            // number, then a wrong code for a known number.
            var lines = new Phone(server)
                .Send("tap LoginCommand", "screen")
                .Send("set MobileNumber 5555550999", "tap LoginCommand", "screen")
                .Send("set MobileNumber 5555550202", "tap LoginCommand", "set PasswordToken 0", "tap LoginCommand", "screen")
                .Finish();

            Assert.Contains("[label] LoginViewModel_MobileNumberError: Mobile Number cannot be empty!", lines);
            Assert.Contains("  WarningTextMobile = Your number might not be active or in our system, please try again!", lines);
            Assert.Contains("  WarningTextCode = Code does NOT match!", lines);
            Assert.DoesNotContain(lines, l => l.StartsWith("[nav] //home"));
        }

        [Fact]
        public void Outdated_build_opens_the_update_page()
        {
            var seed = Path.Combine(Path.GetTempPath(), "lordanex-seed-minbuild.json");
            // This relies on seed.json containing exactly "\"droid\": 1". If the formatting
            // changes, Replace does nothing and the build is no longer outdated.
            File.WriteAllText(seed, File.ReadAllText(Path.Combine(Paths.Built("stubs/Server"), "seed.json")).Replace("\"droid\": 1", "\"droid\": 2"));
            using (var outdated = StubServer.WithSeed(seed))
            {
                // Two phones try the same prompt. "yes" confirms the cancel and goes home. "no"
                // declines it and opens the store.
                var lines = new Phone(outdated).LogIn(outdated, "5555550201").Send("screen", "tap CancelCommand", "yes", "wait 500").Finish();
                var store = new Phone(outdated).LogIn(outdated, "5555550201").Send("tap CancelCommand", "no", "wait 500").Finish();

                Assert.Contains(lines, l => l.StartsWith("[nav] ") && l.EndsWith("/updateapppage UpdateAppPage"));
                Assert.Contains("  UpgradeText = Your application is out of date, click okay below to update", lines);
                // Confirming the cancel goes home; declining it goes on to the store.
                Assert.Contains("[nav] //home ViewPage", lines);
                Assert.DoesNotContain(lines, l => l.StartsWith("[browser] "));
                Assert.Contains(store, l => l.StartsWith("[browser] open https://play.google.com/store/"));
            }
        }

        [Fact]
        public void Login_page_tools_toggle_pick_resend_and_support()
        {
            var phone = new Phone(server);
            phone.Send("tap WelcomeCommand", "screen", "set cboCountry Italy", "screen");
            // LineCount marks the server log so that CodeFor reads only codes sent after this
            // point. This separates the first code from the resent one.
            var after = server.LineCount;
            // HAVE A CODE with no session yet: the login asks for the session (and a code) first.
            phone.Send("tap HaveCodeCommand", "set PasswordToken 1234", "set MobileNumber 5555550203", "tap LoginCommand");
            var first = server.CodeFor("5555550203", after);
            after = server.LineCount;
            phone.Send("tap SendCodeCommand");
            var resent = server.CodeFor("5555550203", after);
            // Three SUPPORT picks, two confirmed with "yes". Each is matched below to its alert or
            // launcher line.
            var lines = phone.Send("tap SUPPORT", "pick 4", "yes", "tap SUPPORT", "pick 1", "tap SUPPORT", "pick 5", "yes", "wait 22000", "screen").Finish();

            // Resending must send the same code again, not a new one.
            Assert.Equal(first, resent);
            Assert.DoesNotContain(lines, l => l.StartsWith("[crash]"));
            // The wait for RESEND CODE doubles once for each code sent (two here), not on and on.
            Assert.Contains("  SendCodeAgainTime = 40", lines);
            Assert.Contains("  PasswordPlaceholder = web password", lines);
            Assert.Contains("  IsWarningTextCodeVisible = True", lines);
            Assert.Contains(lines, l => l.StartsWith("[alert] PING LORDANEX: CONNECTION FOUND: WiFi Connected to Lordanex"));
            Assert.Contains("[launcher] open tel:15555550100", lines);
            Assert.Contains("[alert] CLEAR LOCAL DATA: DATA CLEARED [CLOSE]", lines);
        }
    }
}
