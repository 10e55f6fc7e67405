using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J16 reports computed from what the floor did, and J17 the staff page: lock, unlock, call
    /// and an administrator's log-in as another user.
    /// </summary>
    public class ReportStaffTests
    {
        [Fact]
        public void Reports_count_the_day_and_the_month_of_the_list_picked_and_a_tapped_tile_fills_the_details()
        {
            using (var server = new StubServer())
            {
                // This phone makes one opportunity and one return on a list, which are the only
                // activity the reports below count.
                new Phone(server).LogIn(server, "5555550203")
                    .Send("gps 39.9615 -82.9990 0", "tap OpportunityCommand @FirstDataCollection[0]", "tap SelectCommand @RemoveOptions[0]", "tap OKAY", "wait 500")
                    .Send("tap CompleteCommand @SecondDataCollection[0]", "tap ConvertSelectCommand @ReturnOptions[0]", "tap YES @Questions[0]", "tap \"On List\" @Navigation[0]", "wait 500")
                    .Finish();
                // Tab 1 with list pick 2 selects SERVICE. Tile 3 is tapped before tile 0, so
                // OPPORTUNITIES must end as the selected tile.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("go REPORTS", "wait 500", "set ActiveTab 1", "wait 500", "tap lblListName", "pick 2", "wait 500")
                    .Send("tap @TodayCollection[3]", "tap @TodayCollection[0]", "screen")
                    .Finish();

                var screen = Phone.Screens(lines).Last();
                var today = Tiles(screen, "TodayCollection");
                Assert.Contains("[label] lblListName: SERVICE", lines);
                // All activity is from today, so the month-to-date tiles equal today's and
                // yesterday's are zero. TIME WITH GUEST shows an empty result.
                Assert.Equal(new[] { "OPPORTUNITIES 1", "RETURNS 1", "ROAD TO SALE 0", "TIME WITH GUEST " }, today);
                Assert.Equal(today, Tiles(screen, "MtdCollection"));
                Assert.Equal(new[] { "OPPORTUNITIES 0", "RETURNS 0", "ROAD TO SALE 0", "TIME WITH GUEST " }, Tiles(screen, "YesterdayCollection"));
                Assert.Contains("  SelectedTileName = OPPORTUNITIES", screen);
                Assert.Contains("  SelectedTileResult = 1", screen);
                Assert.Contains(screen, l => l.Contains("\"ResultNameString\":\"WITH CUSTOMER (1) \""));
                var colours = screen.SkipWhile(l => !l.StartsWith("  TodayCollection: ")).Skip(1).Take(4)
                    .Select(l => System.Text.RegularExpressions.Regex.Match(l, "\"TileBackgroundColor\":\"([^\"]*)\"").Groups[1].Value);
                // Only the selected tile is white; the rest are #FFF8F8F8.
                Assert.Equal(new[] { "#FFFFFFFF", "#FFF8F8F8", "#FFF8F8F8", "#FFF8F8F8" }, colours);
            }
        }

        [Fact]
        public void Manager_locks_a_rep_the_list_shows_it_and_the_rep_is_unlocked_and_called()
        {
            using (var server = new StubServer())
            {
                // Staff index 2 is Aisha. LOCK after ClearTextCommand is refused for a missing
                // message, and DefaultTextCommand then lets it go through.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("go \"STAFF & LOCKS\"", "tap LockCommand @FirstDataCollection[2]", "tap ClearTextCommand", "tap LOCK", "tap DefaultTextCommand", "tap LOCK", "wait 500")
                    .Send("go ///home", "wait 500", "screen", "go \"STAFF & LOCKS\"", "tap UnLockCommand @FirstDataCollection[2]", "yes", "tap CallCommand @FirstDataCollection[2]", "go ///home", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Contains("[toast]  Please enter a lock message", lines);
                Assert.Contains("[toast]  Lock complete", lines);
                Assert.Contains(screens[0], l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"IsOnHold\":true") && l.Contains("\"HoldBy\":\"Maria Lopez\""));
                Assert.Contains("[alert] Confirm: Are you sure you want to Unlock Aisha Khan? -Locked By: Maria Lopez [OKAY/CANCEL]", lines);
                // CallCommand dials the locked rep's own mobile number.
                Assert.Contains("[phone] dial 5555550202", lines);
                Assert.Contains(screens[1], l => l.Contains("\"FriendlyName\":\"Aisha Khan\"") && l.Contains("\"IsOnHold\":false"));
            }
        }

        [Fact]
        public void Administrator_logs_in_as_a_rep()
        {
            using (var server = new StubServer())
            {
                // The administrator clones staff index 1, James. The 1000 ms wait lets the
                // re-login finish before the card is read.
                var lines = new Phone(server).LogIn(server, "5555550011")
                    .Send("go STAFF", "tap LoginAsCommand @FirstDataCollection[1]", "wait 1000", "tap UserCardControlMenu", "screen")
                    .Finish();

                Assert.Contains("[toast]  Successfully Cloned - Will login as James Carter", lines);
                Assert.Contains("  FriendlyName = James Carter", Phone.Screens(lines).Last());
            }
        }

        /// <summary>
        /// Each tile of a report collection as "NAME RESULT" (the result a tile shows).
        /// </summary>
        private static string[] Tiles(System.Collections.Generic.List<string> screen, string collection)
        {
            // Tile lines follow the "  Name: " header with a four-space indent. A line without
            // Name before CurrResultStr yields a single space.
            return screen.SkipWhile(l => !l.StartsWith("  " + collection + ": ", System.StringComparison.Ordinal)).Skip(1)
                .TakeWhile(l => l.StartsWith("    ", System.StringComparison.Ordinal))
                .Select(l => System.Text.RegularExpressions.Regex.Match(l, "\"Name\":\"([^\"]*)\".*?\"CurrResultStr\":\"([^\"]*)\""))
                .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value)
                .ToArray();
        }
    }
}
