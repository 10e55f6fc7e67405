// Stand-in for the app's backend server: the customer events (appointments) of IDataService: Events
// and GetCustomerApptList (one route), EventAdd and CreateCustomerAppt (one route), EventUpdate and
// UpdateCustomerAppt (one route; an update with IsClosed closes the event), and ScheduledOppLink.
// The seed's "events" section gives the start, its days counted from the location's today.
using System.Globalization;

namespace Lordanex.Server;

public static class EventApi
{
    public static void MapEventApi(this RouteGroupBuilder api, Store store)
    {
        var events = store.Events;

        // [Post("/customer/id/{id}/listId/{listId}/personId/{personId}")] Events([Body] GetCustomerApptDto, int, int, int)
        // → the open events of the type at location id (of list listId and person personId where
        // not 0) from ListHistoryDate's day for AddDays days, earliest first.
        api.MapPost("/customer/id/{id}/listId/{listId}/personId/{personId}", (int id, int listId, int personId, EventQuery query) =>
        {
            if (store.FindLocation(id) == null || !EventBook.TryParseDate(query.ListHistoryDate, out var from)) return Results.NotFound();
            var to = from.Date.AddDays(query.AddDays);
            return Results.Ok(events.Locked(() => events.All
                .Where(e => e.LocationId == id && !e.IsClosed && e.EventTypeId == query.EventTypeId
                            && (listId == 0 || e.ListId == listId) && (personId == 0 || e.PersonId == personId)
                            && e.EventDate >= from.Date && e.EventDate < to)
                .OrderBy(e => e.EventDate).Select(e => e.View()).ToList()));
        });

        // [Post("/customer/createdById/{personId}")] EventAdd([Body] CustomerApptDto, int) → bool
        api.MapPost("/customer/createdById/{personId}", (int personId, EventRecord added) =>
        {
            var creator = store.FindPerson(personId);
            if (creator == null || !store.Lists.TryGetValue(added.ListId, out var list) || !EventBook.TryParseDate(added.EventDateText, out var date))
                return Results.Ok(false);
            added.LocationId = list.LocationId;
            added.PersonId ??= personId;
            added.EventDate = date;
            added.CreatedByName ??= creator.FriendlyName;
            added.IsClosed = false;
            events.Locked(() => events.Add(added));
            return Results.Ok(true);
        });

        // [Post("/customer/updatedById/{updatedById}/update")] EventUpdate([Body] CustomerApptDto, int) → bool:
        // the customer's names, number, comment and time; the event keeps its list and owner.
        api.MapPost("/customer/updatedById/{updatedById}/update", (int updatedById, EventRecord changed) =>
        {
            if (store.FindPerson(updatedById) == null || !EventBook.TryParseDate(changed.EventDateText, out var date)) return Results.Ok(false);
            return Results.Ok(events.Locked(() =>
            {
                var e = events.All.FirstOrDefault(x => x.ScheduleEventId == changed.ScheduleEventId);
                if (e == null || e.IsClosed) return false;
                e.FirstName = changed.FirstName;
                e.LastName = changed.LastName;
                e.MobileNumber = changed.MobileNumber;
                e.Comment = changed.Comment;
                e.EventDate = date;
                e.IsClosed = changed.IsClosed;
                return true;
            }));
        });

        // [Post("/customer/id/{id}/locationId/{locationId}/listId/{listId}/historyId/{historyId}/timeOffset/{timeOffset}/link")]
        // ScheduledOppLink([Body] string, ...) → bool: the scheduled event came in as that return's
        // visit; the visit names the event and the event is closed.
        api.MapPost("/customer/id/{id}/locationId/{locationId}/listId/{listId}/historyId/{historyId}/timeOffset/{timeOffset}/link", (int id, int historyId) =>
        {
            var visit = store.Floor.Locked(() => store.Floor.VisitOf(historyId));
            return Results.Ok(visit != null && events.Locked(() =>
            {
                var e = events.All.FirstOrDefault(x => x.ScheduleEventId == id && !x.IsClosed);
                if (e == null) return false;
                e.IsClosed = true;
                store.Floor.Locked(() => visit.ScheduledEventId = id);
                return true;
            }));
        });
    }
}

/// <summary>The events of all locations, changed behind one lock.</summary>
public sealed class EventBook
{
    private readonly object _gate = new();
    private int _nextId = 500;

    public List<EventRecord> All { get; } = new();

    public EventBook(Store store, IEnumerable<EventSeed> seed)
    {
        foreach (var s in seed)
        {
            var list = store.Lists[s.ListId];
            Add(new EventRecord
            {
                ListId = s.ListId,
                LocationId = list.LocationId,
                EventTypeId = 1,
                PersonId = s.PersonId,
                EventDate = Store.LocalNow(list.TimeOffset).Date.AddDays(s.DaysFromToday) + TimeSpan.Parse(s.Time, CultureInfo.InvariantCulture),
                FirstName = s.FirstName,
                LastName = s.LastName,
                MobileNumber = s.MobileNumber,
                Comment = s.Comment,
                CreatedByName = store.FindPerson(s.PersonId).FriendlyName,
            });
        }
    }

    public T Locked<T>(Func<T> work)
    {
        lock (_gate) return work();
    }

    /// <summary>Keeps a new event under a new ScheduleEventId and CustomerId.</summary>
    public bool Add(EventRecord e)
    {
        e.ScheduleEventId = ++_nextId;
        e.CustomerId = _nextId + 10000;
        All.Add(e);
        return true;
    }

    /// <summary>Reads a date as the app writes it (DateTime.ToString() of its culture).</summary>
    public static bool TryParseDate(string text, out DateTime date) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
        || DateTime.TryParse(text, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out date);
}

/// <summary>One event (the members of the app's CustomerApptDto that the server keeps); read from
/// the app's CustomerApptDto as it is sent, its EventDate text in EventDateText.</summary>
public sealed class EventRecord
{
    public int ScheduleEventId { get; set; }
    public int CustomerId { get; set; }
    public int LocationId { get; set; }
    public int ListId { get; set; }
    public int EventTypeId { get; set; }
    public int? PersonId { get; set; }
    [System.Text.Json.Serialization.JsonPropertyName("eventDate")]
    public string EventDateText { get; set; }
    [System.Text.Json.Serialization.JsonIgnore]
    public DateTime EventDate { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MobileNumber { get; set; }
    public string Comment { get; set; }
    public string CreatedByName { get; set; }
    public bool IsClosed { get; set; }

    /// <summary>The event as the app's CustomerApptDto.</summary>
    public object View() => new
    {
        ScheduleEventId, CustomerId, LocationId, ListId, EventTypeId, PersonId,
        EventDate = EventDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
        EventTime = EventDate.TimeOfDay,
        FirstName, LastName,
        FriendlyName = $"{FirstName} {LastName}".Trim(),
        MobileNumber, Comment,
        Details = Comment,
        Header2 = $"{EventDate:h:mm tt} {FirstName} {LastName}".Trim(),
        CreatedByName, IsClosed,
    };
}

/// <summary>The app's GetCustomerApptDto.</summary>
public sealed class EventQuery
{
    public int EventTypeId { get; set; }
    public string ListHistoryDate { get; set; }
    public int AddDays { get; set; }
}

/// <summary>A seeded event: its list, owner, customer and when (days after the location's today, at
/// Time "HH:mm").</summary>
public sealed class EventSeed
{
    public int ListId { get; set; }
    public int PersonId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MobileNumber { get; set; }
    public string Comment { get; set; }
    public int DaysFromToday { get; set; }
    public string Time { get; set; }
}
