using System.Collections.Generic;
using lordanex.Models;

namespace lordanex
{
    /// <summary>
    /// The signed-in user's session as the server returns it: the person, their role, the
    /// locations and lists they work in, and the code the login is checked against.
    /// </summary>
    public class Session
    {
        public int PersonId { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        /// <summary>
        /// An empty FriendlyName makes the login view drop the whole session and hide the resend
        /// link.
        /// </summary>
        public string FriendlyName { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// The login view refills the mobile number field from Cell and sends resent codes to it.
        /// </summary>
        public string Cell { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The login view accepts a typed code that equals either PasswordToken or Password.
        /// </summary>
        public string PasswordToken { get; set; }
        public string Features { get; set; }
        public string MessageSignature { get; set; }
        public string AlertOnPositions { get; set; }
        public string AssignedDesktopView { get; set; }
        /// <summary>
        /// The login view reads "sentstop" and "unknown" here as SMS send failures to warn about.
        /// </summary>
        public string LordanexComment { get; set; }
        public string DefaultLastSyncDate { get; set; }
        public bool IsAuthenticated { get; set; }
        public bool IsManagerTurnOff { get; set; }
        public bool IsAssignButtonEnabled { get; set; }
        public bool IsActiveEmail { get; set; }
        public bool IsActivePush { get; set; }
        public bool IsActiveSms { get; set; }
        public bool IsRepBrowserAccess { get; set; }
        public bool DefaultIsPositionCountdownShown { get; set; }
        public int CurrentListId { get; set; }
        public int CurrentLocationId { get; set; }
        public int AvatarIndex { get; set; }
        public bool? NotificationMute { get; set; }
        public byte[] RowVer { get; set; }
        /// <summary>
        /// The login view uses only the first location, for its server time offset and SMS host
        /// number.
        /// </summary>
        public List<Location> Locations { get; set; }
        public List<LocationList> LocationLists { get; set; }
        public UserDetail UserDetails { get; set; }
    }
}
