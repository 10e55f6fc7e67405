// Stand-in for the app's backend server: the test drives (IDataService's DriveHistoryGetAsync and
// DriveHistoryAddAsync). A drive is saved against the visit (list history) its rep is on; the
// drives are kept in memory behind one lock, newest first when read.
using System.Globalization;

namespace Lordanex.Server;

public static class DriveApi
{
    public static void MapDriveApi(this RouteGroupBuilder api, Store store)
    {
        var drives = new Drives();

        // [Get("/drive/{locationId}/history/get/{personId}")] DriveHistoryGetAsync → List<DriveHistory>:
        // the person's drives at the location, or everyone's there when personId is 0 (the team).
        api.MapGet("/drive/{locationId}/history/get/{personId}", (int locationId, int personId) =>
        {
            if (store.FindLocation(locationId) == null) return Results.NotFound();
            return Results.Ok(drives.Of(locationId, personId));
        });

        // [Post("/drive/{id}/history/save")] DriveHistoryAddAsync([Body] DriveHistory, int) → bool:
        // the drive is kept with the visit id names, which must be its rep's.
        api.MapPost("/drive/{id}/history/save", (int id, DriveRecord drive) =>
        {
            var visit = store.Floor.Locked(() => store.Floor.VisitOf(id));
            if (visit == null || visit.PersonId != drive.PersonId
                || !DateTime.TryParse(drive.StartDateTime, CultureInfo.CurrentCulture, DateTimeStyles.None, out var started)
                || !DateTime.TryParse(drive.EndDateTime, CultureInfo.CurrentCulture, DateTimeStyles.None, out var ended))
                return Results.Ok(false);
            drive.HistoryId = id;
            drive.StartDateTime = started.ToString("s", CultureInfo.InvariantCulture);
            drive.EndDateTime = ended.ToString("s", CultureInfo.InvariantCulture);
            drives.Add(drive);
            Console.WriteLine($"[drive] {drive.Id} saved for person {drive.PersonId}, visit {id}: {drive.Distance}, {drive.DriveTime}, {drive.LocationGeoHistory?.Count ?? 0} points");
            return Results.Ok(true);
        });
    }
}

/// <summary>The saved drives.</summary>
public sealed class Drives
{
    private readonly object _gate = new();
    private readonly List<DriveRecord> _drives = new();
    private int _nextId = 1;

    public void Add(DriveRecord drive)
    {
        lock (_gate)
        {
            drive.Id = drive.DriveId = _nextId++;
            _drives.Add(drive);
        }
    }

    /// <summary>The location's drives of one person (all when personId is 0), newest first,
    /// without their points (the route is in RouteData).</summary>
    public List<DriveRecord> Of(int locationId, int personId)
    {
        lock (_gate)
            return _drives.Where(d => d.LocationId == locationId && (personId == 0 || d.PersonId == personId))
                .OrderByDescending(d => d.StartDateTime)
                .Select(d => d with { LocationGeoHistory = null })
                .ToList();
    }
}

/// <summary>A drive as the app sends and reads it (its DriveHistory): the summary as shown, the
/// numbers, the route as JSON and its points.</summary>
public sealed record DriveRecord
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
    public List<GeoPoint> LocationGeoHistory { get; set; }
}

/// <summary>One point of a drive (the app's LocationGeoHistory).</summary>
public sealed class GeoPoint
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
