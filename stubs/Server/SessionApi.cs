// Stand-in for the app's backend server: the session endpoints of IDataService (SessionInit,
// CloneSessionInit, SessionSyncCheck) and the session JSON built from the store's records.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Lordanex.Server;

public static class SessionApi
{
    public static void MapSessionApi(this RouteGroupBuilder api, Store store)
    {
        // [Post("/user/{mobileNumber}/session/{sendCode}/init")] SessionInit([Body] DeviceInfoDto, string, bool)
        api.MapPost("/user/{mobileNumber}/session/{sendCode}/init", (string mobileNumber, bool sendCode, JsonObject? device) =>
        {
            // The device facts the app sends with the request, shown as the SMS codes are.
            Console.WriteLine($"[device] {mobileNumber} {device?.ToJsonString()}");
            var person = store.FindByCell(mobileNumber);
            if (person == null) return Results.NotFound();
            if (!person.IsActive) return Results.StatusCode(StatusCodes.Status403Forbidden);

            // A new login gets a fresh code; a silent re-init (sendCode false) keeps the current one.
            var code = sendCode ? null : store.CurrentCode(person.PersonId);
            code ??= store.IssueCode(person.PersonId);
            if (sendCode) Store.Sms(person.Cell, $"your code is {code}");

            var session = SessionView.Build(store, person, code);
            if (sendCode) session["lordanexComment"] = "sent";
            return Results.Ok(new JsonObject { ["session"] = session });
        });

        // [Post("/user/{clonePersonId}/clone/session/init")] CloneSessionInit([Body] DeviceInfoDto, int)
        // A manager signs in as another user: no code is made or sent; the token "0000" marks a
        // session that was not opened by SMS (the app then offers no login refresh).
        api.MapPost("/user/{clonePersonId}/clone/session/init", (int clonePersonId) =>
        {
            var person = store.FindPerson(clonePersonId);
            if (person == null) return Results.NotFound();
            if (!person.IsActive) return Results.StatusCode(StatusCodes.Status403Forbidden);
            return Results.Ok(new JsonObject { ["session"] = SessionView.Build(store, person, "0000") });
        });

        // [Get("/user/{personId}/check/sync")] SessionSyncCheck(int) → MobileSyncCheckDto
        api.MapGet("/user/{personId}/check/sync", (int personId) =>
            store.FindPerson(personId) == null
                ? Results.NotFound()
                : Results.Ok(new { AppleVerion = store.Seed.MinBuilds.Apple, DroidVerion = store.Seed.MinBuilds.Droid }));
    }
}

/// <summary>Builds the session JSON (member names of the app's Session, Location, Reps, UserDetail,
/// LocationList) from the store's records.</summary>
public static class SessionView
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
    };

    public static JsonObject Build(Store store, Person person, string passwordToken)
    {
        var home = store.FindLocation(person.DefaultLocationId);
        // The default location first, then the others in the person's order.
        var locations = person.LocationIds.OrderBy(id => id == person.DefaultLocationId ? 0 : 1)
            .Select(store.FindLocation).ToList();

        var session = Node(person).AsObject();
        foreach (var serverOnly in new[] { "isActive", "isFinance", "teamColor", "locationIds", "listIds", "defaultLocationId", "defaultListId" })
            session.Remove(serverOnly);
        session["roleName"] = Roles.Name(person.RoleId);
        session["passwordToken"] = passwordToken;
        session["assignedDesktopView"] = string.Join(",", person.ListIds.OrderBy(id => id == person.DefaultListId ? 0 : 1));
        session["defaultLastSyncDate"] = Store.LocalNow(home.TimeOffset).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        session["isAuthenticated"] = false;
        session["currentListId"] = person.DefaultListId;
        session["currentLocationId"] = person.DefaultLocationId;
        session["locations"] = new JsonArray(locations.Select(l => (JsonNode)Location(store, l)).ToArray());
        session["locationLists"] = Node(locations.Select(l => new { Id = l.LocationId, l.Name }));
        session["userDetails"] = Node(UserCard(person, home));
        session["rowVer"] = Convert.ToBase64String(store.RowVersion(person.PersonId));
        return session;
    }

    public static JsonObject Location(Store store, LocationRecord l)
    {
        var location = Node(l).AsObject();
        location.Remove("hours");
        location["reps"] = Node(store.StaffOf(l.LocationId).Where(p => p.IsActive).Select(p => new
        {
            l.LocationId,
            ListId = p.ListIds.FirstOrDefault(id => l.Lists.Any(x => x.UplistConfigId == id)),
            p.PersonId,
            RepName = p.FriendlyName,
            p.AvatarIndex,
            UserCard = UserCard(p, l),
            p.RoleId,
            MobileNumber = p.Cell,
            p.Email,
            p.IsManagerTurnOff,
            p.TeamColor,
        }));
        return location;
    }

    private static object UserCard(Person p, LocationRecord l) => new
    {
        Id = p.PersonId,
        p.FriendlyName,
        p.TeamColor,
        p.AvatarIndex,
        IsAvatarEnabled = false,
        LocationName = l.Name,
    };

    private static JsonNode Node(object value) => JsonSerializer.SerializeToNode(value, Json);
}

/// <summary>Role names as the app's SupportViewModel.GetRoleName gives them.</summary>
public static class Roles
{
    public const int Manager = 5;
    public const int Representative = 7;

    public static string Name(int roleId) => roleId switch
    {
        0 => "Disabled",
        1 => "TNU Administrator",
        2 => "TNU Representative",
        3 => "Customer Enterprise",
        4 => "Customer Manager",
        5 => "Manager",
        6 => "Supervisor",
        7 => "Representative",
        8 => "Device",
        9 => "API",
        _ => "unknown",
    };
}
