using System;

namespace lordanex.Models
{
    /// <summary>
    /// One customer event (appointment) of a list.
    /// </summary>
    public class CustomerApptDto
    {
        public int ScheduleEventId { get; set; }
        public int CustomerId { get; set; }
        public int LocationId { get; set; }
        public int ListId { get; set; }
        public int EventTypeId { get; set; }
        public int? PersonId { get; set; }
        public string EventDate { get; set; }
        public TimeSpan EventTime { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FriendlyName { get; set; }
        public string MobileNumber { get; set; }
        public string Comment { get; set; }
        public string Details { get; set; }
        public string Header2 { get; set; }
        public string CreatedByName { get; set; }
        public DateTime? StartedDate { get; set; }
        public bool IsClosed { get; set; }
        public bool IsFirstRecord { get; set; }
    }

    /// <summary>
    /// Filter of the events request: the event type, the day and how many days after it.
    /// </summary>
    public class GetCustomerApptDto
    {
        public int EventTypeId { get; set; }
        public string ListHistoryDate { get; set; }
        public int AddDays { get; set; }
    }
}
