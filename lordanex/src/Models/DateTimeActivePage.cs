/*
 * Pairs an optional date and time with the name of an active page.
 */
using System;

namespace lordanex.Models
{
    public class DateTimeActivePage
    {
        public DateTime? DateTime { get; set; }
        public string ActivePage { get; set; }
    }
}
