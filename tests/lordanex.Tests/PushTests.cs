using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace lordanex.Tests
{
    /// <summary>
    /// J23 push notifications (registration, notification, toast, routing by msgtype inside and
    /// outside the five-second wake window) and J24 the Android device services.
    /// </summary>
    public class PushTests
    {
        /// <summary>
        /// The lines the phone printed for one command (from its echo to the next command's).
        /// </summary>
        private static List<string> For(List<string> lines, string command)
        {
            // Only the first echo of the command counts. A command that was never sent gives an
            // empty list.
            return lines.SkipWhile(l => l != "> " + command).Skip(1).TakeWhile(l => !l.StartsWith("> ")).ToList();
        }

        [Fact]
        public void Push_is_registered_with_the_cell_notified_and_opens_the_message_centre_only_after_a_wake()
        {
            using (var server = new StubServer())
            {
                // Foreground push, then "back" into the background, then "open" to wake. Only the
                // push right after the wake navigates.
                var lines = new Phone(server).LogIn(server, "5555550101")
                    .Send("push 0 Hello \"first message\"", "back", "push 0 Hello \"while away\"", "open", "push 0 Hello \"after the wake\"")
                    .Finish();

                Assert.Contains("[push] registered stand-in-fcm-token tags=5555550101", lines);
                var foreground = For(lines, "push 0 Hello \"first message\"");
                // In the foreground the order and count are exact: one notification, then two
                // toasts.
                Assert.Equal(new[] { "[notification] Hello: first message", "[toast] Hello first message", "[toast]  first message" }, foreground);
                var background = For(lines, "push 0 Hello \"while away\"");
                Assert.Contains("[notification] Hello: while away", background);
                Assert.DoesNotContain("[toast] Hello while away", background);
                Assert.Contains("[nav] //home/messagelegacypage MessageLegacyPage", For(lines, "push 0 Hello \"after the wake\""));
            }
        }

        [Fact]
        public void Msgtypes_route_to_alerts_the_status_question_and_inside_the_window_to_their_pages()
        {
            using (var server = new StubServer())
            {
                // Msgtypes 2, 3 and 7 raise alerts. "x" is not a number and must show a
                // FormatException line. Msgtype 4 right after a wake goes home, and so does
                // msgtype 0 after another wake.
                var lines = new Phone(server).LogIn(server, "5555550206")
                    .Send("push 2 Adhoc \"ad hoc\"", "yes", "push 3 Test \"a test\"", "yes", "push 7 Status \"open it\"", "yes", "push x Bad \"not a number\"")
                    .Send("back", "go STATUS", "back", "open", "push 4 Assigned \"to the list\"", "wait 5000", "back", "open", "push 0 Msg \"beta centre\"")
                    .Finish();

                Assert.Contains("[alert] Lordanex Message: ad hoc [OK]", lines);
                Assert.Contains("[alert] Push Test: a test [OK]", lines);
                Assert.Contains("[alert] Status: open it [Open Status Page/CANCEL]", For(lines, "push 7 Status \"open it\""));
                Assert.Contains(lines, l => l.StartsWith("[nav] ") && l.EndsWith("/statuspage StatusPage"));
                Assert.Contains(For(lines, "push x Bad \"not a number\""), l => l.Contains("FormatException"));
                Assert.Contains("[nav] //home ViewPage", For(lines, "push 4 Assigned \"to the list\""));
                // For this user msgtype 0 opens MessagePage, where 5555550101 got
                // MessageLegacyPage.
                Assert.Contains("[nav] //home/messagepage MessagePage", For(lines, "push 0 Msg \"beta centre\""));
            }
        }

        [Fact]
        public void Device_services_send_the_device_id_carrier_and_address_and_show_the_busy_overlay()
        {
            using (var server = new StubServer())
            {
                var lines = new Phone(server).LogIn(server, "5555550201").Send("go SUPPORT").Finish();

                // The device report is read from the server log rather than the phone's lines.
                var device = server.WaitFor(l => l.StartsWith("[device] 5555550201 "));
                Assert.Contains("\"deviceId\":\"5f2c4e8a9b1d3c70\"", device);
                Assert.Contains("\"carrier\":\"Android\"", device);
                Assert.DoesNotContain("\"ipAddress\":null", device);
                // The busy overlay must be shown once and hidden once, in that order.
                Assert.Equal(new[] { "[busy] Loading...", "[busy] hidden" }, For(lines, "go SUPPORT").Where(l => l.StartsWith("[busy]")));
            }
        }
    }
}
