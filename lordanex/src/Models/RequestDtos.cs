using System;

namespace lordanex.Models
{
    /// <summary>
    /// The device facts sent with a session request.
    /// </summary>
    public class DeviceInfoDto
    {
        public string Comment { get; set; }
        public string DeviceId { get; set; }
        public string Platform { get; set; }
        public string DeviceType { get; set; }
        public string AppVersion { get; set; }
        public string AppBuild { get; set; }
        public string Carrier { get; set; }
        public string IpAddress { get; set; }
    }

    /// <summary>
    /// Moves one rep above or below another on the position list.
    /// </summary>
    public class ListMoveDto
    {
        public int MovingRepId { get; set; }
        public int TargetRepId { get; set; }
        public int TimeOffset { get; set; }
        public string MovedBy { get; set; }
        public bool IsLeapFrogPresent { get; set; }
    }

    /// <summary>
    /// Adds a rep to another list (a jump).
    /// </summary>
    public class JumpDto
    {
        public int VisitTypeId { get; set; }
        public int ListIdTo { get; set; }
        public int TimeOffset { get; set; }
        public string FriendlyName { get; set; }
        public string UpdatedBy { get; set; }
    }

    /// <summary>
    /// The minimum app builds the server accepts.
    /// </summary>
    public class MobileSyncCheckDto
    {
        public int AppleVerion { get; set; }
        public int DroidVerion { get; set; }
    }

    /// <summary>
    /// One notification sent to a person, as the server's audit keeps it.
    /// </summary>
    public class MobileNotificationAuditDto
    {
        public int Id { get; set; }
        public DateTime DateCreated { get; set; }
        public string Message { get; set; }
        public string SendMethod { get; set; }
        public bool IsPush { get; set; }
        public bool IsSms { get; set; }
        public bool IsEmail { get; set; }
        public bool NotificationMute { get; set; }
        public bool WasNotified { get; set; }
    }

    /// <summary>
    /// One line of the diagnose page's log.
    /// </summary>
    public class DiagnoseLogDto
    {
        public string LogEntry { get; set; }
        public DateTime LogDateTime { get; set; }
    }

    // Return types of server calls the app declares but never reads.
    public class DynQuestDto { }
    public class DataTreeQuestGroupInQuestionDto { }
    public class LocListRepDto { }
    public class LiveReportDto { }
    public class ListUserOpenRecordsDto { }
    public class HoldLockDto { }
    public class DriveDto { }
    public class MgrIntroListDto { }
    public class ManufacturerListDto { }
}
