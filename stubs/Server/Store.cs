// Stand-in for the app's backend server: the in-memory state. The seed records are indexed here and
// never changed; what changes while the server runs lives in this class behind one lock (issued SMS
// codes, row versions), in the Floor (the lists' positions, statuses, queues and holds), the
// EventBook (customer events) and the Notifications (what was sent to whom).
using System.Security.Cryptography;

namespace Lordanex.Server;

public sealed class Store
{
    private readonly object _gate = new();
    private readonly Dictionary<int, string> _codes = new();
    private readonly Dictionary<int, long> _rowVersions = new();

    public SeedData Seed { get; }
    public IReadOnlyDictionary<int, Person> People { get; }
    public IReadOnlyDictionary<int, LocationRecord> Locations { get; }
    public IReadOnlyDictionary<int, ListConfig> Lists { get; }
    public Floor Floor { get; }
    public EventBook Events { get; }
    public Notifications Notifications { get; }
    private readonly Dictionary<string, Person> _byCell;

    public Store(SeedData seed)
    {
        Seed = seed;
        People = seed.People.ToDictionary(p => p.PersonId);
        Locations = seed.Locations.ToDictionary(l => l.LocationId);
        Lists = seed.Locations.SelectMany(l => l.Lists).ToDictionary(l => l.UplistConfigId);
        _byCell = seed.People.ToDictionary(p => p.Cell);
        Floor = new Floor(this, seed.Floor);
        Events = new EventBook(this, seed.Events);
        Notifications = new Notifications(this, seed.Notifications);
    }

    /// <summary>Digits only, without a leading US country code: "+1 (555) 555-0101" → "5555550101".</summary>
    public static string NormalizeNumber(string number)
    {
        var digits = new string((number ?? "").Where(char.IsAsciiDigit).ToArray());
        return digits.Length == 11 && digits[0] == '1' ? digits[1..] : digits;
    }

    public Person FindByCell(string number) =>
        _byCell.TryGetValue(NormalizeNumber(number), out var p) ? p : null;

    public Person FindPerson(int personId) => People.TryGetValue(personId, out var p) ? p : null;

    public LocationRecord FindLocation(int locationId) => Locations.TryGetValue(locationId, out var l) ? l : null;

    /// <summary>The people who work at a location (their LocationIds name it), in seed order.</summary>
    public IEnumerable<Person> StaffOf(int locationId) => Seed.People.Where(p => p.LocationIds.Contains(locationId));

    /// <summary>Makes a fresh 4-digit SMS code for the person and keeps it as their current one.</summary>
    public string IssueCode(int personId)
    {
        var code = RandomNumberGenerator.GetInt32(1000, 10000).ToString();
        lock (_gate)
        {
            _codes[personId] = code;
            Touch(personId);
        }
        return code;
    }

    /// <summary>The person's current SMS code, or null when none was issued.</summary>
    public string CurrentCode(int personId)
    {
        lock (_gate) return _codes.TryGetValue(personId, out var c) ? c : null;
    }

    /// <summary>The person's row version (goes up whenever their server-side state changes).</summary>
    public byte[] RowVersion(int personId)
    {
        long v;
        lock (_gate) v = _rowVersions.TryGetValue(personId, out var r) ? r : 1;
        var bytes = BitConverter.GetBytes(v);
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        return bytes;
    }

    private void Touch(int personId) =>
        _rowVersions[personId] = (_rowVersions.TryGetValue(personId, out var v) ? v : 1) + 1;

    /// <summary>"Sends" an SMS: one line on the server's console.</summary>
    public static void Sms(string cell, string text) => Console.WriteLine($"[sms] to {cell}: {text}");

    /// <summary>Local time at a location whose offset from UTC is the given number of hours.</summary>
    public static DateTime LocalNow(int timeOffsetHours) =>
        DateTime.SpecifyKind(DateTime.UtcNow.AddHours(timeOffsetHours), DateTimeKind.Unspecified);
}
