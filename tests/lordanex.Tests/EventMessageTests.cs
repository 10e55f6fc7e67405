using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J15 events, J13 alerts, J12 the legacy message centre and J11 the status and v2 message
    /// pages, on the seeded events of Harbor Motors (James: Priya today, Marcus tomorrow, Sam in
    /// nine days; Aisha: Elena; Tom: Greg) and James's two notifications of today.
    /// </summary>
    public class EventMessageTests
    {
        private static List<string> Descriptions(List<string> screen)
        {
            // This takes the indented rows under the FirstDataCollection header, each reduced to
            // its Description value, or to an empty string when a row has none.
            return screen.SkipWhile(l => !l.StartsWith("  FirstDataCollection: ")).Skip(1).TakeWhile(l => l.StartsWith("    "))
                .Select(l => Regex.Match(l, "\"Description\":\"([^\"]*)\"").Groups[1].Value).ToList();
        }

        /// <summary>
        /// 5555550201 is James. His week shows Priya today and Marcus tomorrow, but not Sam, nine
        /// days out.
        /// </summary>
        [Fact]
        public void Rep_calls_edits_adds_and_closes_own_events_of_the_week_and_is_refused_a_bad_number_and_no_name()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550201")
                    .Send("go EVENTS", "wait 500", "screen", "tap CallCommand @FirstDataCollection[0]")
                    .Send("tap UpdateCommand @FirstDataCollection[1]", "set entMobileNumber 12345", "tap SAVE", "set entMobileNumber 555 201 7789", "set entComment bring title", "tap SAVE", "wait 4500")
                    .Send("tap SearchBarGridControl", "tap SAVE", "set entFirstName Nora", "set entLastName Quinn", "set entComment first visit", "tap SAVE", "wait 4500")
                    .Send("set SearchText priya", "tap DeleteCommand @FirstDataCollection[0]", "yes", "wait 500", "screen")
                    .Finish();

                var screens = Phone.Screens(lines);
                Assert.Equal(new[] { "Priya Shah test drive the hybrid", "Marcus Lee trade-in appraisal" }, Descriptions(screens[0]));
                Assert.Contains("[phone] dial (555) 201-3344", lines);
                Assert.Contains("[toast]  Phone number field requires 10 digits", lines);
                Assert.Contains("[toast]  Event updated!", lines);
                Assert.Contains("[toast]  Please complete all required fields", lines);
                Assert.Contains("[toast]  Event created!", lines);
                Assert.Contains("[alert] Confirm: Confirm - Delete Event: Priya Shah test drive the hybrid? [OKAY/CANCEL]", lines);
                // Priya is deleted, Marcus carries the edited comment, and Nora is new. The list
                // is sorted because the order is not asserted.
                Assert.Equal(new[] { "Marcus Lee bring title", "Nora Quinn first visit" }, Descriptions(screens[1]).OrderBy(d => d));
            }
        }

        /// <summary>
        /// The manager sees all four events of the week across the location, while Sam's is still
        /// out of range. Lena at 5555550204 has none, so EVENTS opens the add page, and cancelling
        /// returns home.
        /// </summary>
        [Fact]
        public void Manager_sees_the_whole_location_and_a_rep_without_events_is_sent_to_add_one()
        {
            using (var server = new StubServer())
            {
                var manager = new Phone(server).LogIn(server, "5555550101").Send("go EVENTS", "wait 500", "screen").Finish();
                var lena = new Phone(server).LogIn(server, "5555550204").Send("go EVENTS", "wait 500", "tap CANCEL", "wait 500").Finish();

                Assert.Equal(new[] { "Elena Ruiz finance pre-approval", "Greg Olsen oil change and tire rotation", "Marcus Lee trade-in appraisal", "Priya Shah test drive the hybrid" },
                    Descriptions(Phone.Screens(manager).Last()).OrderBy(d => d));
                Assert.Contains(lena, l => l.StartsWith("[nav] ") && l.EndsWith("/addevent EventAddPage"));
                Assert.Equal("[nav] //home ViewPage", lena.Last(l => l.StartsWith("[nav] ")));
            }
        }

        /// <summary>
        /// Newest first puts the position-list notice above the team meeting. Each entry ends with
        /// its channels, and "meeting" keeps only the second.
        /// </summary>
        [Fact]
        public void Alerts_show_todays_notifications_newest_first_with_their_channels_search_and_back_leaves()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550201")
                    .Send("tap AlertsCommand", "wait 500", "screen", "set SearchText meeting", "screen", "tap BackCommand", "wait 500")
                    .Finish();

                var screens = Phone.Screens(lines);
                var alerts = Phone.Names(screens[0], "FirstDataCollection");
                Assert.Equal(2, alerts.Count);
                Assert.StartsWith("You are now 2nd on the Sales position list ", alerts[0]);
                Assert.StartsWith("Team Meeting After Close ", alerts[1]);
                Assert.All(alerts, a => Assert.EndsWith(" ( Push Text Email )", a));
                Assert.Equal(new[] { alerts[1] }, Phone.Names(screens[1], "FirstDataCollection"));
                Assert.Equal("[nav] //home ViewPage", lines.Last(l => l.StartsWith("[nav] ")));
            }
        }

        /// <summary>
        /// The "jam" row, left by CANCEL, and the "james" row each open MessageSendPage, hence two
        /// navigations. CLEAR empties the box, so the first SEND is refused. The rep sees the text
        /// in title case.
        /// </summary>
        [Fact]
        public void Manager_messages_a_rep_from_the_legacy_centre_after_the_empty_refusal_and_the_rep_sees_it_in_alerts()
        {
            using (var server = new StubServer())
            {
                var manager = new Phone(server).LogIn(server, "5555550101")
                    .Send("go MESSAGE CENTER", "wait 500", "set SearchText jam", "tap @FirstDataCollection[0]", "tap CANCEL", "wait 500")
                    .Send("set SearchText james", "tap @FirstDataCollection[0]", "set MsgBox hello", "tap CLEAR", "tap SEND", "set MsgBox please see me at the desk", "tap SEND", "wait 500")
                    .Finish();
                var rep = new Phone(server).LogIn(server, "5555550201").Send("tap AlertsCommand", "wait 500", "screen").Finish();

                Assert.Contains(manager, l => l.StartsWith("[nav] ") && l.EndsWith(" MessageLegacyPage"));
                Assert.Equal(2, manager.Count(l => l.StartsWith("[nav] ") && l.EndsWith("/messagesend MessageSendPage")));
                Assert.Contains("[toast]  Please enter a message", manager);
                Assert.Contains("[toast]  Message sent", manager);
                Assert.EndsWith(" MessageLegacyPage", manager.Last(l => l.StartsWith("[nav] ")));
                Assert.StartsWith("Please See Me At The Desk ", Phone.Names(Phone.Screens(rep).Last(), "FirstDataCollection")[0]);
            }
        }

        /// <summary>
        /// 5555550206 belongs to a beta location, whose flyout opens StatusPage and the v2
        /// MessagePage rather than MessageLegacyPage.
        /// </summary>
        [Fact]
        public void Status_and_the_v2_message_centre_open_from_the_flyout_of_a_beta_location()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550206").Send("go STATUS", "screen", "go MESSAGE CENTER", "screen").Finish();

                var screens = Phone.Screens(lines);
                Assert.EndsWith(" StatusPage (StatusViewModel)", screens[0][0]);
                Assert.Contains("  Title = STATUS", screens[0]);
                Assert.EndsWith(" MessagePage (MessageViewModel)", screens[1][0]);
                Assert.Contains("  Title = MESSAGE CENTER", screens[1]);
            }
        }
    }
}
