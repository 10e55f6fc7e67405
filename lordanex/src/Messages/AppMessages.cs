using System.Collections.Generic;
using lordanex.Models;

namespace lordanex
{
    /// <summary>
    /// A request from one part of the app to the pages: InterfaceTask names what to do.
    /// </summary>
    public class UserInterfaceTaskMessage
    {
        public string InterfaceTask { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Sent when the app comes back to the foreground.
    /// </summary>
    public class OnWakeMessage
    {
    }

    /// <summary>
    /// Starts, stops or loads a drive; Id names the drive when one is loaded.
    /// </summary>
    public class DriveMessage
    {
        public string StartOrStop { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// The latest point of the drive being recorded, for the live dashboard.
    /// </summary>
    public class DriveDisplayMessage : GeoHistory
    {
    }

    /// <summary>
    /// A yes or no answer to one return question.
    /// </summary>
    public class YesNoMessage
    {
        public int StatusId { get; set; }
        public bool IsYes { get; set; }
    }

    /// <summary>
    /// The report detail a tapped tile asks the report page to show.
    /// </summary>
    public class ReportMessage
    {
        public string Subject { get; set; }
        public List<DataItem> Message { get; set; }
        public RepAccTile Tile { get; set; }
        public List<DataItem> VisitType { get; set; }
    }
}
