using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J3 flyout, J19 location switch and J20 profile, after logging in against the stub server.
    /// </summary>
    public class FlyoutTests : IClassFixture<StubServer>
    {
        /// <summary>
        /// xUnit builds one StubServer for every test in this class, so these tests share its state
        /// in whatever order they run. Tests that change the floor make their own server.
        /// </summary>
        private readonly StubServer server;

        public FlyoutTests(StubServer server)
        {
            this.server = server;
        }

        [Fact]
        public void Flyout_shows_the_items_of_the_role_and_the_bell_opens_alerts()
        {
            var rep = new Phone(server).LogIn(server, "5555550204").Send("screen", "tap AlertsCommand").Finish();
            var manager = new Phone(server).LogIn(server, "5555550101").Send("screen").Finish();

            // The rep's flyout has STAFF and no LOCATION. The manager's has STAFF & LOCKS and an
            // extra LOCATION item.
            Assert.Contains("[flyout] LIST | STATUS | MESSAGE CENTER | DRIVE | EVENTS | REPORTS | STAFF | SUPPORT", rep);
            Assert.Contains("[nav] //home/alertpage AlertPage", rep);
            Assert.Contains("[flyout] LIST | STATUS | MESSAGE CENTER | DRIVE | EVENTS | REPORTS | STAFF & LOCKS | SUPPORT | LOCATION", manager);
        }

        [Fact]
        public void User_card_opens_the_profile_of_the_signed_in_user()
        {
            var lines = new Phone(server).LogIn(server, "5555550202").Send("tap UserCardControlMenu", "screen").Finish();

            Assert.Contains("[screen] //home/profile ProfilePage (UserDetail)", lines);
            Assert.Contains("  FriendlyName = Aisha Khan", lines);
            Assert.Contains("  LocationName = Harbor Motors", lines);
        }

        [Fact]
        public void Picking_another_location_returns_home_on_it()
        {
            // The "Lake" search narrows the list to one location. The 2500 ms wait lets the switch
            // and the return home finish before the user card is read.
            var lines = new Phone(server).LogIn(server, "5555550101")
                .Send("go LOCATION", "set SearchText Lake", "tap SearchCommand", "screen", "tap @LocationCollection[0]", "wait 2500", "tap UserCardControlMenu", "screen")
                .Finish();

            Assert.Contains("  LocationCollection: 1 items", lines);
            Assert.Contains("[nav] //home ViewPage", lines);
            Assert.Contains("  LocationName = Lakeside Motors", lines);
        }
    }
}
