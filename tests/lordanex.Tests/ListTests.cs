using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J4 the LIST page, J5 adding a rep, J8 moving a rep and J9 commenting, on the seeded floor of
    /// Harbor Motors' Sales list (Aisha and Lena waiting, Omar with a guest, Nadia locked on a
    /// break, one guest queued).
    /// </summary>
    public class ListTests
    {
        [Fact]
        public void List_shows_the_three_lists_switches_tabs_searches_and_hides_the_clock_on_a_swipe()
        {
            using (var server = new StubServer())
            {
                // Each "screen" adds one entry to Phone.Screens: 0 start, 1 activity tab, 2 queue
                // tab, 3 search "len", 4 right after the swipe, 5 after 4500 ms. Clearing
                // SearchText puts Aisha back at index 0 before the swipe.
                var lines = new Phone(server).LogIn(server, "5555550201")
                    .Send("screen", "tap lblActivity", "screen", "tap lblQueue", "screen", "tap lblPosition", "set SearchText len", "screen", "set SearchText ")
                    .Send("tap OpportunityCommand @FirstDataCollection[0]", "screen", "wait 4500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Equal(new[] { "Aisha Khan", "Lena Novak" }, Phone.Names(screens[0], "FirstDataCollection"));
                Assert.Equal(new[] { "Omar Reyes", "Nadia Patel" }, Phone.Names(screens[0], "SecondDataCollection"));
                Assert.Equal(new[] { "Ray Park" }, Phone.Names(screens[0], "ThirdDataCollection"));
                Assert.Contains(screens[0], l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"IsProgressBar\":false"));
                Assert.Contains(screens[0], l => l.StartsWith("  RotationClock = 1"));
                Assert.Contains(screens[1], l => l.Contains("\"AvailableCount\":2,\"TagName\":\"activity\""));
                Assert.Contains(screens[2], l => l.Contains("\"TagName\":\"queue\""));
                Assert.Equal(new[] { "Lena Novak" }, Phone.Names(screens[3], "FirstDataCollection"));
                // 5555550201 is James Carter, who is not on the list, so the swipe on Aisha is
                // refused with this toast.
                Assert.Contains("[toast]  Must have active status on a list to remove", lines);
                // The clock is hidden straight after the swipe and shown again once the 4500 ms
                // wait has passed.
                Assert.Contains("  IsRotationClockShown = False", screens[4]);
                Assert.Contains("  IsRotationClockShown = True", screens[5]);
            }
        }

        [Fact]
        public void Manager_adds_a_floor_rep_and_is_refused_one_already_on_the_list()
        {
            using (var server = new StubServer())
            {
                // In the search bar picker, index 1 is Aisha, who is already listed and so only
                // gets a toast. Index 0 is James, whose alert is confirmed with "yes".
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap SearchBarGridControl", "tap @FirstDataCollection[1]", "tap @FirstDataCollection[0]", "yes", "wait 500", "screen")
                    .Finish();

                Assert.Contains("[toast]  Aisha Khan is already on position list.", lines);
                Assert.Contains("[alert] : Add James Carter to position list! [OKAY/CANCEL]", lines);
                Assert.Equal(new[] { "Aisha Khan", "Lena Novak", "James Carter" }, Phone.Names(Phone.Screens(lines).Last(), "FirstDataCollection"));
            }
        }

        [Fact]
        public void Rep_adds_themself_only_inside_the_geofence_and_a_rep_on_another_list_jumps()
        {
            using (var server = new StubServer())
            {
                // The first tap has no GPS fix and is refused. After the fix at the geofence
                // coordinates, the second tap adds James to the end of the list.
                var james = new Phone(server).LogIn(server, "5555550201")
                    .Send("tap SearchBarGridControl", "gps 39.9615 -82.9990 0", "tap SearchBarGridControl", "yes", "wait 500", "screen")
                    .Finish();
                // Lena's prompt says "Jump" rather than "Add", and she ends last on the list her
                // own phone shows, after Tom Becker.
                var lena = new Phone(server).LogIn(server, "5555550204")
                    .Send("gps 39.9615 -82.9990 0", "tap SearchBarGridControl", "yes", "wait 500", "screen")
                    .Finish();

                Assert.Contains("[toast]  Based on location, you are unable to complete action", james);
                Assert.Equal(new[] { "Aisha Khan", "Lena Novak", "James Carter" }, Phone.Names(Phone.Screens(james).Last(), "FirstDataCollection"));
                Assert.Contains("[alert] Confirm: Jump  to position list! [OKAY/CANCEL]", lena);
                Assert.Equal(new[] { "Tom Becker", "Lena Novak" }, Phone.Names(Phone.Screens(lena).Last(), "FirstDataCollection"));
            }
        }

        [Fact]
        public void Unattended_guest_is_refused_empty_and_saved_to_the_queue_of_an_empty_list()
        {
            using (var server = new StubServer())
            {
                // Location index 1 has an empty list. The first save has no fields and is refused.
                // The pick declined with "no" must leave the form usable for the second save.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("go LOCATION", "tap @LocationCollection[1]", "wait 2500", "tap SearchBarGridControl", "tap \"SAVE UNATTENDED GUEST\"")
                    .Send("tap @FirstDataCollection[0]", "no")
                    .Send("set GuestFirstName Mia", "set GuestComment wants a test drive", "tap \"SAVE UNATTENDED GUEST\"", "wait 500", "screen")
                    .Finish();

                Assert.Contains("[toast]  First Name and Last Name OR Comment are required", lines);
                // A first name plus a comment is enough, and the guest lands in the queue
                // (ThirdDataCollection).
                Assert.Equal(new[] { "Mia" }, Phone.Names(Phone.Screens(lines).Last(), "ThirdDataCollection"));
                Assert.DoesNotContain(lines, l => l.StartsWith("[crash]"));
            }
        }

        [Fact]
        public void Manager_moves_a_rep_above_another()
        {
            using (var server = new StubServer())
            {
                // Moving index 1 (Lena) asks "above who?". Picking index 0 (Aisha) and OKAY puts
                // Lena first.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap MoveCommand @FirstDataCollection[1]", "tap MoveButtonCommand 0", "screen", "tap @FirstDataCollection[0]", "tap OKAY", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Contains("  MoveQuestion = Move Lena Novak above who?", screens[0]);
                Assert.Equal(new[] { "Lena Novak", "Aisha Khan" }, Phone.Names(screens[1], "FirstDataCollection"));
            }
        }

        [Fact]
        public void Comment_shows_on_the_card_and_an_emptied_comment_clears_it()
        {
            using (var server = new StubServer())
            {
                // Saving after ClearCommentsCommand must store an empty comment rather than keep
                // "prefers SUVs".
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("tap PositionCommentCommand @FirstDataCollection[0]", "set GuestComment prefers SUVs", "tap OKAY", "wait 500", "screen")
                    .Send("tap PositionCommentCommand @FirstDataCollection[0]", "tap ClearCommentsCommand", "tap OKAY", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Contains(screens[0], l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"Comment\":\"prefers SUVs\""));
                Assert.Contains(screens[1], l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"Comment\":\"\""));
            }
        }
    }
}
