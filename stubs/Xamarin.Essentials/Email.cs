// Stand-in for Xamarin.Essentials.Email (the served net10 build throws on Linux): called members only.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the phone's mail composer filled in with the message, shown as one console line; the
    /// user still has to send it.
    /// </summary>
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var to = message == null || message.To == null ? string.Empty : string.Join(",", message.To);
            var subject = message == null ? string.Empty : message.Subject;
            Console.WriteLine($"[email] to={to} subject={subject}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; }
    }
}
