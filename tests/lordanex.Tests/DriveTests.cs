using System.Globalization;
using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J14 test drives: recorded from the fixes typed at the console, completed and uploaded, found
    /// in the rep's history and the manager's team browser (Omar Reyes is out with a guest on
    /// Harbor's Sales list; the store is near 39.9612 -82.9988).
    /// </summary>
    public class DriveTests
    {
        /// <summary>
        /// The gps commands of a drive north from the point: a fix every 0.002° (about 222 m), the
        /// first at 8 m/s and each one 1 m/s faster.
        /// </summary>
        private static string[] Fixes(int count, double latitude, double longitude)
        {
            // Fix i is at latitude + 0.002·i and moves at 8 + i m/s. With 12 fixes from 39.9612,
            // the last is at 39.9832 at 19 m/s.
            return Enumerable.Range(0, count)
                .Select(i => string.Format(CultureInfo.InvariantCulture, "gps {0} {1} {2}", latitude + i * 0.002, longitude, 8 + i))
                .ToArray();
        }

        /// <summary>
        /// The first fix is not a route point, so 12 fixes give 11 points from 39.9632 to 39.9832.
        /// Ten steps of about 222 m make 1.38 miles, which is 46% of the 3-mile figure.
        /// </summary>
        [Fact]
        public void Rep_with_a_guest_records_a_drive_uploads_it_and_finds_it_in_the_history()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550205")
                    .Send("go DRIVE", "tap StartDriveCommand").Send(Fixes(12, 39.9612, -82.9988))
                    .Send("screen", "tap EndDriveCommand", "wait 500", "screen", "tap OKAY", "wait 1000")
                    .Send("go DRIVE", "screen", "tap LIST", "tap ViewDriveCommand @FirstDataCollection[0]", "screen")
                    .Send("tap CloseMapCommand", "tap @CalendarInlineEvents[0]", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                // The last fix's 19 m/s is about 42.5 mph, shown as 43.
                Assert.Contains("  SpeedText = 43 mph", screens[0]);
                Assert.Contains("  DistancePercentage = 46", screens[0]);
                Assert.Contains("  DriveCollection: 11 items", screens[1]);
                // The 11 recorded speeds run from 9 to 19 m/s and average 14 m/s, about 31 mph.
                Assert.Contains("  AvgSpeed = 31 mph", screens[1]);
                Assert.Contains("  DistancePerc = 46% of 3 miles", screens[1]);
                Assert.Contains("[toast]  Drive uploaded!", lines);
                Assert.Contains(screens[2], l => l.Contains("\"Subject\":") && l.Contains("(1.38 miles)"));
                // One map comes from the history list's view button and the other from the
                // calendar's inline event.
                var maps = lines.Where(l => l.StartsWith("[map] DriveHistoryMap: ")).ToList();
                Assert.Equal(2, maps.Count);
                Assert.All(maps, map => Assert.Matches("^\\[map\\] DriveHistoryMap: route of 11 points 39.9632,-82.9988 .* 39.9832,-82.9988; pin End 39.9832,-82.9988; centre ", map));
            }
        }

        /// <summary>
        /// 5555550205 is Omar Reyes. Lena has no drive, so the manager's search for her lists
        /// nobody.
        /// </summary>
        [Fact]
        public void Manager_finds_a_reps_drive_in_the_team_browser_with_its_route()
        {
            using (var server = new StubServer())
            {
                // This drive is started from the More action on the first SecondDataCollection
                // row, not from the DRIVE page's start button.
                var rep = new Phone(server).LogIn(server, "5555550205")
                    .Send("tap MoreCommand @SecondDataCollection[0]", "tap DRIVE").Send(Fixes(12, 39.9612, -82.9988))
                    .Send("tap EndDriveCommand", "wait 500", "tap OKAY", "wait 1000")
                    .Finish();
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("go DRIVE", "set SearchText lena", "screen", "set SearchText omar", "screen", "tap ViewDriveCommand @FirstDataCollection[0]", "screen")
                    .Finish();

                Assert.Contains("[toast]  Drive uploaded!", rep);
                var screens = Phone.Screens(lines);
                Assert.Empty(Phone.Names(screens[0], "FirstDataCollection"));
                Assert.Equal(new[] { "Omar Reyes" }, Phone.Names(screens[1], "FirstDataCollection"));
                Assert.Contains(lines, l => l.StartsWith("[map] RouteMap: route of 11 points "));
                Assert.Contains("  TotalDistance = 1.38 miles", screens[2]);
                Assert.Contains(screens[2], l => l.StartsWith("  CurrentUser = ") && l.Contains("\"FriendlyName\":\"Omar Reyes\"") && l.Contains("Drive started at"));
            }
        }

        /// <summary>
        /// The second drive's 4 fixes give 3 points, with none carried over from the two-fix drive
        /// before it.
        /// </summary>
        [Fact]
        public void Drive_of_two_fixes_goes_home_and_the_next_drive_records_alone()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550205")
                    .Send("go DRIVE", "tap StartDriveCommand").Send(Fixes(2, 39.9612, -82.9988)).Send("tap EndDriveCommand", "wait 500")
                    .Send("go DRIVE", "screen", "tap StartDriveCommand").Send(Fixes(4, 39.9612, -82.9988))
                    .Send("tap EndDriveCommand", "wait 500", "screen", "tap CANCEL", "wait 500")
                    .Finish();

                var navigation = lines.Where(l => l.StartsWith("[nav] ")).ToList();
                // The navigation right after reaching DrivePage must be home, where the two-fix
                // drive ends.
                Assert.Equal("[nav] //home ViewPage", navigation[navigation.FindIndex(l => l.EndsWith(" DrivePage")) + 1]);
                var screens = Phone.Screens(lines);
                Assert.Contains("  FirstDataCollection: 0 items", screens[0]);
                Assert.Contains("  DriveCollection: 3 items", screens[1]);
                Assert.Equal("[nav] //home ViewPage", navigation.Last());
                Assert.DoesNotContain(lines, l => l.StartsWith("[crash]") || l.Contains("Drive uploaded"));
            }
        }

        /// <summary>
        /// Standing fixes (no speed) after the first point record nothing and leave the drive clock
        /// counting once a second.
        /// </summary>
        [Fact]
        public void Drive_south_of_the_equator_is_recorded_and_one_of_ten_points_or_fewer_is_not_uploaded()
        {
            using (var server = new StubServer())
            {
                var fixes = Fixes(5, -33.8688, 151.2093);
                // This keeps fixes[1]'s position and sets its speed to 0, giving "gps -33.8668
                // 151.2093 0".
                var standing = fixes[1].Substring(0, fixes[1].LastIndexOf(' ')) + " 0";
                var lines = new Phone(server).LogIn(server, "5555550205")
                    .Send("go DRIVE", "tap StartDriveCommand").Send(fixes.Take(2).ToArray())
                    .Send(standing, standing, standing, "wait 4000").Send(fixes.Skip(2).ToArray()).Send("screen")
                    .Send("tap EndDriveCommand", "wait 500", "screen", "tap OKAY", "wait 1000", "go DRIVE", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                // TotalSeconds must cover the 4-second wait and stay under 15.
                Assert.InRange(int.Parse(screens[0].Single(l => l.StartsWith("  TotalSeconds = ")).Substring(17)), 4, 15);
                // fixes[1] to fixes[4] are the 4 points. The first fix and the three standing
                // fixes add none.
                Assert.Contains("  DriveCollection: 4 items", screens[1]);
                // Four points is at most ten, so the drive is not uploaded and the history stays
                // empty.
                Assert.Contains("[toast]  This drive was too short", lines);
                Assert.Contains("  FirstDataCollection: 0 items", screens[2]);
            }
        }

        /// <summary>
        /// 5555550202 is on a list, and choosing the first RemoveOptions guest opens the
        /// opportunity page with recording on. 5555550201 is on no list and never starts recording.
        /// </summary>
        [Fact]
        public void Rep_on_the_list_goes_out_with_a_guest_first_and_a_rep_on_no_list_is_refused()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550202")
                    .Send("gps 39.9612 -82.9988 0", "go DRIVE", "tap StartDriveCommand", "tap SelectCommand @RemoveOptions[0]", "tap OKAY", "wait 1000", "screen")
                    .Finish();
                var refused = new Phone(server).LogIn(server, "5555550201")
                    .Send("go DRIVE", "tap StartDriveCommand", "screen")
                    .Finish();

                Assert.Contains(lines, l => l.EndsWith("/opportunity ViewOpportunityPage"));
                Assert.Contains("  IsRecording = True", Phone.Screens(lines).Last());
                Assert.Contains("[toast]  You must be with a customer to start drive", refused);
                Assert.Contains("  IsRecording = False", Phone.Screens(refused).Last());
            }
        }
    }
}
