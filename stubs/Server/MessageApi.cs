// Stand-in for the app's backend server: the staff and message endpoints of IDataService (Staff,
// MobileMailSend, MobileNotificationAudit). A sent message is recorded as a notification for its
// recipient (on the channels the recipient has on) and "sent": one line on the server's console.
// The seed's "notifications" section gives the start.
using System.Globalization;

namespace Lordanex.Server;

public static class MessageApi
{
    public static void MapMessageApi(this RouteGroupBuilder api, Store store)
    {
        var notifications = store.Notifications;

        // [Get("/location/{id}/users/{roleId}/{isActive}/{imagePathIndex}")] Staff(int, int, bool, int) → List<StaffModel>:
        // the people of the location with roleId or a higher number (fewer rights), active or not as asked.
        api.MapGet("/location/{id}/users/{roleId}/{isActive}/{imagePathIndex}", (int id, int roleId, bool isActive) =>
        {
            if (store.FindLocation(id) == null) return Results.NotFound();
            var floor = store.Floor;
            return Results.Ok(floor.Locked(() => store.StaffOf(id).Where(p => p.RoleId >= roleId && p.IsActive == isActive).Select(p =>
            {
                var hold = floor.HoldOf(p.PersonId);
                return new
                {
                    p.PersonId,
                    p.RoleId,
                    RoleName = Roles.Name(p.RoleId),
                    p.FriendlyName,
                    p.AlertOnPositions,
                    IsOnHold = hold != null,
                    IsCrmLock = hold?.IsCrmLock ?? false,
                    HoldBy = hold?.HeldBy,
                    p.Cell,
                    p.Email,
                    p.IsActiveSms,
                    p.TeamColor,
                };
            }).ToList()));
        });

        // [Post("/user/{id}/message/send/{to}/{subject}/{messageBody}")] MobileMailSend([Body] string, string, string, int, int) → bool
        api.MapPost("/user/{id}/message/send/{to}/{subject}/{messageBody}", (int id, int to, string subject, string messageBody) =>
        {
            var sender = store.FindPerson(id);
            var recipient = store.FindPerson(to);
            if (sender == null || recipient == null) return Results.Ok(false);
            var locationId = recipient.LocationIds.FirstOrDefault(sender.LocationIds.Contains, recipient.DefaultLocationId);
            var sent = notifications.Locked(() => notifications.Add(recipient, locationId, $"{subject}, {messageBody}", DateTime.UtcNow));
            Console.WriteLine($"[notify] to {recipient.Cell} from {sender.FriendlyName}: {sent.Message}");
            return Results.Ok(true);
        });

        // [Get("/notification/{locationId}/user/{personId}/type/{typeId}/{todaysDate}")] MobileNotificationAudit → List<MobileNotificationAuditDto>:
        // the person's notifications of the type at the location on the location's day "M-d-yyyy"
        // (DateCreated in UTC).
        api.MapGet("/notification/{locationId}/user/{personId}/type/{typeId}/{todaysDate}", (int locationId, int personId, int typeId, string todaysDate) =>
        {
            var location = store.FindLocation(locationId);
            if (location == null || !DateTime.TryParseExact(todaysDate, "M-d-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                return Results.NotFound();
            return Results.Ok(notifications.Locked(() => notifications.All
                .Where(n => n.PersonId == personId && n.LocationId == locationId && n.TypeId == typeId
                            && n.DateCreated.AddHours(location.TimeOffset).Date == day)
                .ToList()));
        });
    }
}

/// <summary>The notifications sent to people, changed behind one lock.</summary>
public sealed class Notifications
{
    /// <summary>The type of the notifications a person's phone log (the app's Alerts page) shows.</summary>
    public const int Alert = 2;

    private readonly object _gate = new();
    private int _nextId = 700;

    public List<Notification> All { get; } = new();

    public Notifications(Store store, IEnumerable<NotificationSeed> seed)
    {
        foreach (var s in seed)
        {
            var person = store.FindPerson(s.PersonId);
            var location = store.FindLocation(person.DefaultLocationId);
            // Minutes before now, but still on the location's today.
            var today = DateTime.SpecifyKind(Store.LocalNow(location.TimeOffset).Date.AddHours(-location.TimeOffset), DateTimeKind.Utc);
            var at = DateTime.UtcNow.AddMinutes(-s.MinutesAgo);
            Add(person, location.LocationId, s.Message, at < today ? today : at);
        }
    }

    public T Locked<T>(Func<T> work)
    {
        lock (_gate) return work();
    }

    /// <summary>Records a notification for the person on the channels they have on.</summary>
    public Notification Add(Person person, int locationId, string message, DateTime utc)
    {
        var n = new Notification
        {
            Id = ++_nextId,
            PersonId = person.PersonId,
            LocationId = locationId,
            TypeId = Alert,
            DateCreated = utc,
            Message = message,
            IsPush = person.IsActivePush,
            IsSms = person.IsActiveSms,
            IsEmail = person.IsActiveEmail,
            NotificationMute = person.NotificationMute ?? false,
        };
        All.Add(n);
        return n;
    }
}

/// <summary>One notification (the members of the app's MobileNotificationAuditDto, and whose it is).</summary>
public sealed class Notification
{
    public int Id { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public int PersonId { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public int LocationId { get; set; }
    [System.Text.Json.Serialization.JsonIgnore] public int TypeId { get; set; }
    public DateTime DateCreated { get; set; }
    public string Message { get; set; }
    public bool IsPush { get; set; }
    public bool IsSms { get; set; }
    public bool IsEmail { get; set; }
    public bool NotificationMute { get; set; }
}

/// <summary>A seeded notification: whose, what, and how many minutes ago.</summary>
public sealed class NotificationSeed
{
    public int PersonId { get; set; }
    public string Message { get; set; }
    public int MinutesAgo { get; set; }
}
