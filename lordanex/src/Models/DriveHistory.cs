using System;
using System.Collections.Generic;

namespace lordanex.Models
{
    /// <summary>
    /// One recorded drive with its summary and its route (RouteData holds the GeoHistory points as
    /// JSON).
    /// </summary>
    public class DriveHistory
    {
        public int Id { get; set; }
        public int DriveId { get; set; }
        public int HistoryId { get; set; }
        public int LocationId { get; set; }
        public int PersonId { get; set; }
        public int TimeOffset { get; set; }
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public string Distance { get; set; }
        public string RecDistance { get; set; }
        public string DriveTime { get; set; }
        public string RecDriveTime { get; set; }
        public string AvgSpeed { get; set; }
        public string MaxSpeed { get; set; }
        public string RouteData { get; set; }
        public double TotalDistance { get; set; }
        public double TotalTime { get; set; }
        public double MaxSpeedNum { get; set; }
        public List<LocationGeoHistory> LocationGeoHistory { get; set; }
    }

    /// <summary>
    /// One GPS point of a drive as the app records it.
    /// </summary>
    public class GeoHistory
    {
        public int Id { get; set; }
        public int LocationId { get; set; }
        public int PersonId { get; set; }
        public int HistoryId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Speed { get; set; }
        public double Distance { get; set; }
        public double MaxSpeed { get; set; }
        public double TotalDistance { get; set; }
        public double TotalSeconds { get; set; }
        public DateTime DriveTime { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// One GPS point of a drive as the server stores it.
    /// </summary>
    public class LocationGeoHistory
    {
        public int GeoId { get; set; }
        public int LocationId { get; set; }
        public int PersonId { get; set; }
        public int UpListHistoryId { get; set; }
        public int RepDriveId { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Speed { get; set; }
        public double DistanceClicks { get; set; }
        public double MaxSpeed { get; set; }
        public double TotalDistance { get; set; }
        public double TotalTime { get; set; }
        public DateTime GeoTime { get; set; }
    }

    /// <summary>
    /// Start or end of a drive with the point it happened at.
    /// </summary>
    public class DriveStartStopDto
    {
        public GeoHistory LocationGeo { get; set; }
        public DateTime? DriveStarted { get; set; }
        public DateTime? DriveEnded { get; set; }
    }
}
