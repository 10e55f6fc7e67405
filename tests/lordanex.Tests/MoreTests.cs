using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J10 the more hub of an Activity row: finance assign/unassign, add client, manager intro and
    /// rep intro, on the seeded floor (Omar out with a guest on Harbor's Sales list, Victor the
    /// finance rep of that list).
    /// </summary>
    public class MoreTests
    {
        [Fact]
        public void Guest_is_assigned_to_finance_then_unassigned_to_the_wait_queue()
        {
            using (var server = new StubServer())
            {
                // Screens: 0 is the finance picker (only Victor), 1 is after the assign, 2 is
                // after the unassign, where the guest joins the wait queue behind Ray Park.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap ASSIGN", "screen", "tap \"CONFIRM ASSIGN\"", "wait 500", "screen")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap UNASSIGN", "yes", "tap \"CONFIRM REASSIGN\"", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Equal(new[] { "Victor Hale" }, Phone.Names(screens[0], "FirstDataCollection"));
                // A confirmed assign sets FinanceTurnToId 301 and FinanceLockType 1 on Omar's
                // card.
                Assert.Contains(screens[1], l => l.Contains("\"FriendlyName\":\"Omar Reyes\"") && l.Contains("\"FinanceTurnToId\":301") && l.Contains("\"FinanceLockType\":1"));
                Assert.Contains("[alert] Confirm: Are you sure you want to UNASSIGN Victor Hale from Omar Reyes ? [OKAY/CANCEL]", lines);
                Assert.Equal(new[] { "Ray Park", "Dana Whitfield" }, Phone.Names(screens[2], "ThirdDataCollection"));
            }
        }

        [Fact]
        public void Finance_reps_failure_shows_its_alert_and_offers_the_wait_queue()
        {
            using (var server = new StubServer())
            {
                // This user takes the first opportunity inside the geofence before asking to
                // assign. The server then answers Data Error:033, and the picker falls back to the
                // single Wait Queue entry.
                var lines = new Phone(server).LogIn(server, "5555550203")
                    .Send("gps 39.9615 -82.9990 0", "tap OpportunityCommand @FirstDataCollection[0]", "tap SelectCommand @RemoveOptions[0]", "tap OKAY", "wait 500")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap ASSIGN", "screen")
                    .Finish();

                Assert.Contains("[alert] Please contact Lordanex: Data Error:033 [CLOSE]", lines);
                Assert.Equal(new[] { "Wait Queue" }, Phone.Names(Phone.Screens(lines).Last(), "FirstDataCollection"));
                Assert.DoesNotContain(lines, l => l.StartsWith("[crash]"));
            }
        }

        [Fact]
        public void Client_is_added_to_a_rep_with_a_guest()
        {
            using (var server = new StubServer())
            {
                // AddClientOptions index 1 is "Phone Up", which becomes Omar's new status.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap CLIENT", "screen", "tap SelectCommand @AddClientOptions[1]", "tap GO", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                // Option lines start with four spaces and "{". StatusName is cut out of each one,
                // keeping the listed order.
                Assert.Equal(new[] { "With Guest", "Phone Up" }, screens[0].Where(l => l.StartsWith("    {")).Select(l => l.Split(new[] { "\"StatusName\":\"" }, System.StringSplitOptions.None)[1].Split('"')[0]));
                Assert.Contains(screens[1], l => l.Contains("\"FriendlyName\":\"Omar Reyes\"") && l.Contains("\"StatusName\":\"Phone Up\""));
            }
        }

        [Fact]
        public void Manager_marks_an_intro_and_a_rep_intro_is_started_and_completed()
        {
            using (var server = new StubServer())
            {
                // Screen 0 follows INTRO by manager 101 and a REP INTRO to index 0. Screen 1
                // follows a refused CompleteCommand and a confirmed INTRO DONE.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap INTRO", "tap @FirstDataCollection[0]", "tap OKAY", "wait 500")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap \"REP INTRO\"", "tap @FirstDataCollection[0]", "tap OKAY", "wait 500", "screen")
                    .Send("tap CompleteCommand @SecondDataCollection[0]", "tap MoreCommand @SecondDataCollection[0]", "tap \"INTRO DONE\"", "yes", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Contains(screens[0], l => l.Contains("\"FriendlyName\":\"Omar Reyes\"") && l.Contains("\"MgrId\":101") && l.Contains("\"TurnToId\":202"));
                // After the rep intro, Omar's card has TurnToId 202 and Aisha's has 205.
                Assert.Contains(screens[0], l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"TurnToId\":205"));
                Assert.Contains("[toast]  Must complete rep Intro in order to return", lines);
                // INTRO DONE sets TurnToId back to 0.
                Assert.Contains(screens[1], l => l.Contains("\"FriendlyName\":\"Omar Reyes\"") && l.Contains("\"TurnToId\":0"));
            }
        }

        [Fact]
        public void Rep_with_a_guest_asks_every_manager_for_an_intro()
        {
            using (var server = new StubServer())
            {
                // From the rep's side, INTRO asks managers rather than marking an intro. The
                // request then shows in the manager's alerts.
                var rep = new Phone(server).LogIn(server, "5555550205")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap INTRO", "screen", "tap @FirstDataCollection[0]", "tap OKAY", "wait 500")
                    .Finish();
                var manager = new Phone(server).LogIn(server, "5555550101").Send("tap AlertsCommand", "wait 500", "screen").Finish();

                Assert.Contains("  MgrIntroQuestion = Request Manager Intro", Phone.Screens(rep)[0]);
                Assert.Contains(Phone.Screens(manager).Last(), l => l.Contains("Omar Reyes Is Requesting Manager Intro"));
            }
        }
    }
}
