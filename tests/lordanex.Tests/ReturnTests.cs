using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J6 opportunity outcome, removal and bookmark; J7 return with answers, the lock and the link,
    /// on the seeded floor of Harbor Motors' Sales list.
    /// </summary>
    public class ReturnTests
    {
        [Fact]
        public void Rep_on_point_goes_out_with_a_guest_and_another_leaves_the_list()
        {
            // Each test starts its own server because the steps remove reps and change statuses,
            // and the next test needs the seeded floor unchanged.
            using (var server = new StubServer())
            {
                // Both removals target index 0, because once the first rep leaves, the next rep
                // moves up to index 0. The wait lets the list reload before the second tap.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap OpportunityCommand @FirstDataCollection[0]", "tap SelectCommand @RemoveOptions[0]", "tap OKAY", "wait 500")
                    .Send("tap OpportunityCommand @FirstDataCollection[0]", "tap SelectCommand @RemoveOptions[4]", "tap OKAY", "wait 500", "screen")
                    .Finish();

                var home = Phone.Screens(lines).Last();
                // After two removals from the top of the list, nobody is left on point.
                Assert.Empty(Phone.Names(home, "FirstDataCollection"));
                Assert.Equal(new[] { "Omar Reyes", "Nadia Patel", "Aisha Khan" }, Phone.Names(home, "SecondDataCollection"));
                // Aisha Khan is expected in the second list with status "With Guest" after the
                // removals.
                Assert.Contains(home, l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"StatusName\":\"With Guest\""));
            }
        }

        [Fact]
        public void Rep_below_point_keeps_a_bookmark_which_is_removed_after_the_question()
        {
            using (var server = new StubServer())
            {
                // The first step has no "screen" command, so screens[0] is the state after the
                // removal at index 2.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap SearchBarGridControl", "tap @FirstDataCollection[0]", "yes", "wait 500")
                    .Send("tap OpportunityCommand @FirstDataCollection[2]", "tap SelectCommand @RemoveOptions[0]", "tap OKAY", "wait 500", "screen")
                    .Send("tap OpportunityCommand @FirstDataCollection[2]", "yes", "tap RefreshCommand", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                // The bookmark is expected to keep the rep in place with status 43 rather than
                // removing them.
                Assert.Contains(screens[0], l => l.Contains("\"FriendlyName\":\"James Carter\"") && l.Contains("\"IsBookmark\":true") && l.Contains("\"StatusId\":43"));
                // This is the exact alert text, including the button list. Any change to the
                // wording or the button order breaks this check.
                Assert.Contains("[alert] Confirm: Are you sure you want to Remove Opp James Carter [OKAY/CANCEL]", lines);
                Assert.Equal(new[] { "Aisha Khan", "Lena Novak" }, Phone.Names(screens[1], "FirstDataCollection"));
                Assert.Contains("James Carter", Phone.Names(screens[1], "SecondDataCollection"));
            }
        }

        [Fact]
        public void Return_is_held_back_without_an_option_then_sent_with_the_answers_and_linked()
        {
            using (var server = new StubServer())
            {
                // "On List" is tapped before any return option is picked, so the return is held
                // back and only a toast appears.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap CompleteCommand @SecondDataCollection[0]", "tap \"On List\" @Navigation[0]", "tap ConvertSelectCommand @ReturnOptions[0]", "screen")
                    .Send("tap YES @Questions[0]", "tap NO @Questions[1]", "tap YES @Questions[2]", "tap \"On List\" @Navigation[0]", "wait 500", "screen")
                    .Send("tap @EventCollection[0]", "yes", "wait 500", "screen", "go EVENTS", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Contains("[toast]  Pick a return first", lines);
                // Split('"')[3] takes the first quoted value on each line. This works only while
                // the question text is the first property in the serialized line.
                Assert.Equal(new[] { "Test drive", "Proposal", "Manager intro" }, screens[0].Where(l => l.Contains("\"IsMultipleSelectYesNo\":true")).Select(l => l.Split('"')[3]));
                Assert.StartsWith("[screen] //home/viewopportunitylinkpage ViewOpportunityLinkPage", screens[1][0]);
                Assert.Contains(screens[1], l => l.Contains("\"FirstName\":\"Greg\""));
                Assert.Contains("[toast]  Event linked successfully", lines);
                Assert.Equal(new[] { "Aisha Khan", "Lena Novak", "Omar Reyes" }, Phone.Names(screens[2], "FirstDataCollection"));
                Assert.Contains(screens[3], l => l.Contains("Priya Shah"));
                // Once the event is linked, it is expected to drop off the events list.
                Assert.DoesNotContain(screens[3], l => l.Contains("Greg Olsen"));
            }
        }

        [Fact]
        public void Locked_rep_cannot_return_themself_and_a_manager_unlocks_before_the_return()
        {
            using (var server = new StubServer())
            {
                // The rep's attempt runs before the manager's, on the same server. Reversing the
                // order would let the rep return after the unlock.
                var rep = new Phone(server).LogIn(server, "5555550207").Send("tap CompleteCommand @SecondDataCollection[1]", "screen").Finish();
                var manager = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap CompleteCommand @SecondDataCollection[1]", "yes", "tap \"On List\" @Navigation[0]", "wait 500", "screen")
                    .Finish();

                Assert.Contains("[toast]  You are currently locked, See a manager to release lock", rep);
                // The locked rep stays on the home page instead of moving into the return flow.
                Assert.StartsWith("[screen] //home ViewPage", Phone.Screens(rep).Last()[0]);
                Assert.Contains("[alert] REP IS LOCKED!: Are you sure you want to Unlock Nadia Patel? [OKAY/CANCEL]", manager);
                Assert.Contains("[toast]  UnLock complete", manager);
                Assert.Equal(new[] { "Aisha Khan", "Lena Novak", "Nadia Patel" }, Phone.Names(Phone.Screens(manager).Last(), "FirstDataCollection"));
            }
        }
    }
}
