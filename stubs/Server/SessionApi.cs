// Stand-in for the app's backend server: the session endpoints of IDataService (SessionInit,
// CloneSessionInit, SessionSyncCheck) and the session JSON built from the store's records.
using System.Globalization;

namespace Lordanex.Server;

public static class SessionApi
{
    public static void MapSessionApi(this RouteGroupBuilder api, Store store)
    {
        // [Post("/user/{mobileNumber}/session/{sendCode}/init")] SessionInit([Body] DeviceInfoDto, string, bool)
        api.MapPost("/user/{mobileNumber}/session/{sendCode}/init", (string mobileNumber, bool sendCode) =>
        {
            var person = store.FindByCell(mobileNumber);
            if (person == null) return Results.NotFound();
            if (!person.IsActive) return Results.StatusCode(StatusCodes.Status403Forbidden);

            // A new login gets a fresh code; a silent re-init (sendCode false) keeps the current one.
            var code = sendCode ? null : store.CurrentCode(person.PersonId);
            code ??= store.IssueCode(person.PersonId);
            if (sendCode) Store.Sms(person.Cell, $"your code is {code}");

            var session = SessionView.Build(store, person, code);
            session.LordanexComment = sendCode ? "sent" : null;
            return Results.Ok(new SessionReply { Session = session });
        });

        // [Post("/user/{clonePersonId}/clone/session/init")] CloneSessionInit([Body] DeviceInfoDto, int)
        // A manager signs in as another user: no code is made or sent; the token "0000" marks a
        // session that was not opened by SMS (the app then offers no login refresh).
        api.MapPost("/user/{clonePersonId}/clone/session/init", (int clonePersonId) =>
        {
            var person = store.FindPerson(clonePersonId);
            if (person == null) return Results.NotFound();
            if (!person.IsActive) return Results.StatusCode(StatusCodes.Status403Forbidden);
            return Results.Ok(new SessionReply { Session = SessionView.Build(store, person, "0000") });
        });

        // [Get("/user/{personId}/check/sync")] SessionSyncCheck(int) → MobileSyncCheckDto
        api.MapGet("/user/{personId}/check/sync", (int personId) =>
            store.FindPerson(personId) == null
                ? Results.NotFound()
                : Results.Ok(new MobileSyncCheck
                {
                    AppleVerion = store.Seed.MinBuilds.Apple,
                    DroidVerion = store.Seed.MinBuilds.Droid,
                }));
    }
}

/// <summary>Builds the session JSON (member names of the app's Session, Location, Reps, UserDetail,
/// LocationList) from the store's records.</summary>
public static class SessionView
{
    public static SessionJson Build(Store store, Person person, string passwordToken)
    {
        var home = store.FindLocation(person.DefaultLocationId);
        // The default location first, then the others in the person's order.
        var locations = person.LocationIds.OrderBy(id => id == person.DefaultLocationId ? 0 : 1)
            .Select(store.FindLocation).ToList();

        return new SessionJson
        {
            PersonId = person.PersonId,
            RoleId = person.RoleId,
            RoleName = Roles.Name(person.RoleId),
            FriendlyName = person.FriendlyName,
            UserName = person.UserName,
            Cell = person.Cell,
            Email = person.Email,
            Password = person.Password,
            PasswordToken = passwordToken,
            Features = person.Features,
            MessageSignature = person.MessageSignature,
            AlertOnPositions = person.AlertOnPositions,
            AssignedDesktopView = string.Join(",", person.ListIds.OrderBy(id => id == person.DefaultListId ? 0 : 1)),
            DefaultLastSyncDate = Store.LocalNow(home.TimeOffset).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            IsAuthenticated = false,
            IsManagerTurnOff = person.IsManagerTurnOff,
            IsAssignButtonEnabled = person.IsAssignButtonEnabled,
            IsActiveEmail = person.IsActiveEmail,
            IsActivePush = person.IsActivePush,
            IsActiveSms = person.IsActiveSms,
            IsRepBrowserAccess = person.IsRepBrowserAccess,
            DefaultIsPositionCountdownShown = person.DefaultIsPositionCountdownShown,
            CurrentListId = person.DefaultListId,
            CurrentLocationId = person.DefaultLocationId,
            AvatarIndex = person.AvatarIndex,
            Locations = locations.Select(l => Location(store, l)).ToList(),
            LocationLists = locations.Select(l => new LocationListJson { Id = l.LocationId, Name = l.Name }).ToList(),
            UserDetails = UserCard(person, home),
            NotificationMute = person.NotificationMute,
            RowVer = store.RowVersion(person.PersonId),
        };
    }

    public static LocationJson Location(Store store, LocationRecord l) => new()
    {
        LocationId = l.LocationId,
        TimeOffset = l.TimeOffset,
        AdvFinTypeId = l.AdvFinTypeId,
        GeoRange = l.GeoRange,
        DriveDistMin = l.DriveDistMin,
        DriveDistReq = l.DriveDistReq,
        DriveDistMax = l.DriveDistMax,
        DriveTimeMin = l.DriveTimeMin,
        DriveTimeReq = l.DriveTimeReq,
        DriveTimeMax = l.DriveTimeMax,
        MobileAddRoleId = l.MobileAddRoleId,
        MobileRemoveRoleId = l.MobileRemoveRoleId,
        MobileRemoveOtherRoleId = l.MobileRemoveOtherRoleId,
        MobileOppRoleId = l.MobileOppRoleId,
        MobileContactRoleId = l.MobileContactRoleId,
        MobileCommentRoleId = l.MobileCommentRoleId,
        MobileReturnRoleId = l.MobileReturnRoleId,
        Name = l.Name,
        SmsHostNumber = l.SmsHostNumber,
        Lat = l.Lat,
        Lon = l.Lon,
        IsBetaMsgCtr = l.IsBetaMsgCtr,
        IsGeoActive = l.IsGeoActive,
        IsLiveDriveActive = l.IsLiveDriveActive,
        Lists = l.Lists,
        Reps = store.StaffOf(l.LocationId).Where(p => p.IsActive).Select(p => Rep(p, l)).ToList(),
    };

    public static RepJson Rep(Person p, LocationRecord l) => new()
    {
        LocationId = l.LocationId,
        ListId = p.ListIds.FirstOrDefault(id => l.Lists.Any(x => x.UplistConfigId == id)),
        PersonId = p.PersonId,
        RepName = p.FriendlyName,
        AvatarIndex = p.AvatarIndex,
        UserCard = UserCard(p, l),
        RoleId = p.RoleId,
        MobileNumber = p.Cell,
        Email = p.Email,
        IsManagerTurnOff = p.IsManagerTurnOff,
        TeamColor = p.TeamColor,
    };

    public static UserCardJson UserCard(Person p, LocationRecord l) => new()
    {
        Id = p.PersonId,
        FriendlyName = p.FriendlyName,
        TeamColor = p.TeamColor,
        AvatarIndex = p.AvatarIndex,
        IsAvatarEnabled = false,
        LocationName = l.Name,
    };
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

// ---- wire shapes (serialized camelCase; null members are left out) ----

public sealed class SessionReply
{
    public SessionJson Session { get; set; }
}

public sealed class SessionJson
{
    public int PersonId { get; set; }
    public int RoleId { get; set; }
    public string RoleName { get; set; }
    public string FriendlyName { get; set; }
    public string UserName { get; set; }
    public string Cell { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string PasswordToken { get; set; }
    public string Features { get; set; }
    public string MessageSignature { get; set; }
    public string AlertOnPositions { get; set; }
    public string AssignedDesktopView { get; set; }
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
    public List<LocationJson> Locations { get; set; }
    public List<LocationListJson> LocationLists { get; set; }
    public UserCardJson UserDetails { get; set; }
    public bool? NotificationMute { get; set; }
    public byte[] RowVer { get; set; }
}

public sealed class LocationJson
{
    public int LocationId { get; set; }
    public int TimeOffset { get; set; }
    public int AdvFinTypeId { get; set; }
    public int GeoRange { get; set; }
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
    public string Name { get; set; }
    public string SmsHostNumber { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public bool IsBetaMsgCtr { get; set; }
    public bool IsGeoActive { get; set; }
    public bool IsLiveDriveActive { get; set; }
    public List<ListConfig> Lists { get; set; }
    public List<RepJson> Reps { get; set; }
}

public sealed class RepJson
{
    public int LocationId { get; set; }
    public int ListId { get; set; }
    public int PersonId { get; set; }
    public string RepName { get; set; }
    public int AvatarIndex { get; set; }
    public UserCardJson UserCard { get; set; }
    public int RoleId { get; set; }
    public string MobileNumber { get; set; }
    public string Email { get; set; }
    public bool IsManagerTurnOff { get; set; }
    public string TeamColor { get; set; }
}

public sealed class UserCardJson
{
    public int Id { get; set; }
    public string FriendlyName { get; set; }
    public string TeamColor { get; set; }
    public int AvatarIndex { get; set; }
    public bool IsAvatarEnabled { get; set; }
    public string AvatarLink { get; set; }
    public string LocationName { get; set; }
}

public sealed class LocationListJson
{
    public int Id { get; set; }
    public string Name { get; set; }
}

public sealed class MobileSyncCheck
{
    public int AppleVerion { get; set; }
    public int DroidVerion { get; set; }
}
