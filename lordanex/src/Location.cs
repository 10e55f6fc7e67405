using System.Collections.Generic;

namespace lordanex
{
    /// <summary>
    /// A location (store) of the session with its lists, reps and the settings the app reads:
    /// the time offset from UTC in hours, the geofence, drive limits and the lowest role allowed
    /// for each list action.
    /// </summary>
    public class Location
    {
        public int LocationId { get; set; }
        public string Name { get; set; }
        public int TimeOffset { get; set; }
        public string SmsHostNumber { get; set; }
        public string IsBeta { get; set; }
        public bool IsBetaMsgCtr { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public int GeoRange { get; set; }
        public bool IsGeoActive { get; set; }
        public bool IsLiveDriveActive { get; set; }
        public int AdvFinTypeId { get; set; }
        public int DriveDistMin { get; set; }
        public int DriveDistReq { get; set; }
        public int DriveDistMax { get; set; }
        public int DriveTimeMin { get; set; }
        public int DriveTimeReq { get; set; }
        public int DriveTimeMax { get; set; }
        public int MobileAddRoleId { get; set; }
        public int MobileRemoveRoleId { get; set; }
        public int MobileRemoveOtherRoleId { get; set; }
        public int MobileOppRoleId { get; set; }
        public int MobileContactRoleId { get; set; }
        public int MobileCommentRoleId { get; set; }
        public int MobileReturnRoleId { get; set; }
        public List<List> Lists { get; set; }
        public List<Reps> Reps { get; set; }
    }
}
