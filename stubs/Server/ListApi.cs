// Stand-in for the app's backend server: the list endpoints of IDataService (Lists, Queue,
// UserStatus, RepStatus, PositionAddRep, PositonAddJump, UnAttendedGuestAdd, ListMoveAbove,
// ListMoveBelow, CommentSave, ListRemoveUser, ListAddRepOpp, ListRemoveBookmarkUser, ListReturnUser,
// Lock, UnLock, CrmUnlock), working on the floor's state.
namespace Lordanex.Server;

public static class ListApi
{
    public static void MapListApi(this RouteGroupBuilder api, Store store)
    {
        var floor = store.Floor;

        // [Get("/list/{id}/{imageIndex}/positions/{timeOffset}")] Lists(int, int, int) → ListsModel
        api.MapGet("/list/{id}/{imageIndex}/positions/{timeOffset}", (int id) =>
            !store.Lists.ContainsKey(id) ? Results.NotFound() : Results.Ok(floor.Locked(() => new
            {
                UpList = floor.Positions(id).Select((personId, index) => PositionRow(store, id, personId, index)).ToList(),
                ActivityList = floor.Activity(id).Select(r => ActivityRow(store, r)).ToList(),
            })));

        // [Get("/location/{id}/listid/{listId}/getqueue/{roleId}/{waitListViewTypeId}")] Queue → List<RepListView>
        // The list's guests with nobody attending them, then its reps' guests waiting for finance.
        api.MapGet("/location/{id}/listid/{listId}/getqueue/{roleId}/{waitListViewTypeId}", (int listId) =>
            Results.Ok(floor.Locked(() => floor.Queue(listId).Select((g, index) => (object)new
            {
                g.Id,
                FriendlyName = $"{g.GuestFirstName} {g.GuestLastName}".Trim() is { Length: > 0 } name ? name : g.GuestComment,
                StatusId = -1,
                StatusName = "Unattended",
                StatusDate = g.Added,
                g.GuestFirstName,
                g.GuestLastName,
                g.GuestComment,
                Comment = g.GuestComment,
                IsCommentVisible = !string.IsNullOrEmpty(g.GuestComment),
                RowNum = index + 1,
                ActivePage = "queue",
            }).Concat(floor.Activity(listId).Where(r => r.FinanceLockType == 1 && r.FinanceTurnToId == 0).Select(r => (object)new
            {
                Id = r.PersonId,
                FriendlyName = $"{r.GuestFirstName} {r.GuestLastName}".Trim() is { Length: > 0 } guest ? guest : store.FindPerson(r.PersonId).FriendlyName,
                StatusId = -2,
                StatusName = "Waiting",
                StatusDate = r.StatusDate,
                r.ListHistoryId,
                r.GuestFirstName,
                r.GuestLastName,
                r.GuestComment,
                FinanceLockType = 1,
                IsRowNum = false,
                ActivePage = "queue",
            })).ToList())));

        // [Get("/list/{listId}/user/{id}/{timeOffset}/status")] UserStatus(int, int, int) → RepStatusDto
        api.MapGet("/list/{listId}/user/{id}/{timeOffset}/status", (int listId, int id) =>
            Status(store, id, listId));

        // [Get("/list/{listId}/user/{id}/jumpId/{jumpListId}/{timeOffset}/status")] RepStatus → RepStatusDto
        api.MapGet("/list/{listId}/user/{id}/jumpId/{jumpListId}/{timeOffset}/status", (int listId, int id) =>
            Status(store, id, listId));

        // [Post("/list/{id}/add/{userid}/")] PositionAddRep([Body] AddRepDto, int, int) → bool
        api.MapPost("/list/{id}/add/{userid}", (int id, int userid) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (!store.Lists.ContainsKey(id) || store.FindPerson(userid) == null || record != null) return false;
            floor.AddToPositions(userid, id);
            return true;
        })));

        // [Post("/list/{id}/add/{userid}/onlist/jump/onlist")] PositonAddJump([Body] JumpDto, int, int) → bool:
        // the rep leaves the position list of id for the end of ListIdTo's.
        api.MapPost("/list/{id}/add/{userid}/onlist/jump/onlist", (int id, int userid, JumpRequest jump) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (record == null || record.ListId != id || record.StatusId != Floor.OnList || !store.Lists.ContainsKey(jump.ListIdTo)) return false;
            floor.AddToPositions(userid, jump.ListIdTo);
            return true;
        })));

        // [Post("/list/{id}/unattendedguest/{userid}/")] UnAttendedGuestAdd([Body] UnAttendedGuestDto, int, int) → bool
        api.MapPost("/list/{id}/unattendedguest/{userid}", (int id, GuestRequest guest) => Results.Ok(floor.Locked(() =>
        {
            if (!store.Lists.ContainsKey(id)) return false;
            floor.AddGuest(id, guest.GuestFirstName, guest.GuestLastName, guest.GuestComment, guest.UpdatedBy);
            return true;
        })));

        // [Post("/list/{id}/move/above")] / [Post("/list/{id}/move/below")] ([Body] ListMoveDto, int) → bool
        api.MapPost("/list/{id}/move/above", (int id, MoveRequest move) =>
            Results.Ok(floor.Locked(() => floor.Move(id, move.MovingRepId, move.TargetRepId, below: false))));
        api.MapPost("/list/{id}/move/below", (int id, MoveRequest move) =>
            Results.Ok(floor.Locked(() => floor.Move(id, move.MovingRepId, move.TargetRepId, below: true))));

        // [Post("/list/{id}/newsavecomment/{userid}")] CommentSave([Body] CommentDto, int, int) → bool:
        // the guest's names and comment on the rep's current record of that list.
        api.MapPost("/list/{id}/newsavecomment/{userid}", (int id, int userid, CommentRequest comment) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (record == null || record.ListId != id) return false;
            record.GuestFirstName = comment.GuestFirstName;
            record.GuestLastName = comment.GuestLastName;
            record.GuestComment = comment.GuestComment;
            return true;
        })));

        // [Post("/list/{id}/remove/{userid}")] ListRemoveUser([Body] RemoveRepDto, int, int) → bool:
        // the rep leaves the position list on the chosen status.
        api.MapPost("/list/{id}/remove/{userid}", (int id, int userid, StatusRequest remove) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (record == null || record.ListId != id) return false;
            floor.SetStatus(userid, id, remove.StatusId, remove.StatusName, remove.OpportunityTypeId, keepPlace: false);
            return true;
        })));

        // [Post("/list/{id}/add/opportunity/{userid}")] ListAddRepOpp([Body] AddRepOppDto, int, int) → bool:
        // the rep goes out on the opportunity and keeps their place (a bookmark).
        api.MapPost("/list/{id}/add/opportunity/{userid}", (int id, int userid, StatusRequest opportunity) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (record == null || record.ListId != id) return false;
            floor.SetStatus(userid, id, opportunity.StatusId, null, opportunity.OpportunityTypeId, keepPlace: true);
            return true;
        })));

        // [Post("/list/{id}/remove/bookmark/{userid}")] ListRemoveBookmarkUser([Body] RemoveRepBookmarkDto, int, int) → bool
        api.MapPost("/list/{id}/remove/bookmark/{userid}", (int id, int userid) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (record == null || record.ListId != id || !floor.IsBookmark(record)) return false;
            floor.RemoveFromPositions(userid);
            return true;
        })));

        // [Post("/list/{id}/return/{userid}/jump/{listId}")] ListReturnUser([Body] ReturnRepDto, int, int, int) → bool:
        // the rep comes back onto listId's position list; YesNoArray holds "question:1|0" pairs.
        api.MapPost("/list/{id}/return/{userid}/jump/{listId}", (int userid, int listId, ReturnRequest back) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userid);
            if (record == null || record.StatusId == Floor.OnList || !store.Lists.ContainsKey(listId)) return false;
            var answers = (back.YesNoArray ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(':')).ToDictionary(pair => int.Parse(pair[0]), pair => pair[1] == "1");
            floor.Return(userid, listId, back.StatusId, back.StatusName, answers);
            return true;
        })));

        // [Post("/user/{id}/hold/add/{heldBy}/{holdMessage}")] Lock(int, string, string) → 1
        api.MapPost("/user/{id}/hold/add/{heldBy}/{holdMessage}", (int id, string heldBy, string holdMessage) =>
        {
            floor.Locked(() => { floor.SetHold(id, new Hold { HeldBy = heldBy, Message = holdMessage }); return true; });
            return Results.Ok(1);
        });

        // [Delete("/crm/user/{userid}/release/{timeOffset}/{releasedBy}/{releaseById}")] CrmUnlock → bool:
        // the person's CRM lock is released (a person without one has nothing to release).
        api.MapDelete("/crm/user/{userid}/release/{timeOffset}/{releasedBy}/{releaseById}", (int userid) => Results.Ok(floor.Locked(() =>
        {
            if (store.FindPerson(userid) == null) return false;
            var hold = floor.HoldOf(userid);
            if (hold != null && hold.Message == null) floor.ReleaseHold(userid);
            else if (hold != null) hold.IsCrmLock = false;
            return true;
        })));

        // [Delete("/user/{id}/hold/remove")] UnLock(int) → 1
        api.MapDelete("/user/{id}/hold/remove", (int id) =>
        {
            floor.Locked(() => floor.ReleaseHold(id));
            return Results.Ok(1);
        });
    }

    /// <summary>A rep's status (the app's RepStatusDto) as seen from a list: where the rep is, their
    /// place on that list's position list, holds, and the list to jump from.</summary>
    public static IResult Status(Store store, int personId, int listId)
    {
        var person = store.FindPerson(personId);
        if (person == null || !store.Lists.TryGetValue(listId, out var list)) return Results.NotFound();
        var location = store.FindLocation(list.LocationId);
        var floor = store.Floor;
        return Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(personId);
            var hold = floor.HoldOf(personId);
            var onListOf = record == null ? -1 : floor.Positions(record.ListId).IndexOf(personId);
            return new
            {
                PersonId = personId,
                ListId = record?.ListId ?? listId,
                ListIdJump = record != null && record.ListId != listId && record.StatusId == Floor.OnList && list.IsJumpList ? record.ListId : 0,
                StatusId = record?.StatusId ?? 0,
                record?.StatusName,
                StatusDateLocal = record?.StatusDate ?? Store.LocalNow(list.TimeOffset),
                ListHistoryId = record?.ListHistoryId ?? 0,
                HoldMessage = hold?.Message,
                IsCrmLock = hold?.IsCrmLock ?? false,
                IsBookMark = record != null && floor.IsBookmark(record),
                IsRepOnList = floor.Positions(listId).Contains(personId),
                OpportunityTypeId = record?.OpportunityTypeId ?? 0,
                TurnToId = record?.TurnToId ?? 0,
                FinanceTurnToId = record?.FinanceTurnToId ?? 0,
                IsFinanceLock = record?.FinanceLockType > 0,
                IsActive = person.IsActive,
                PositionCount = floor.Positions(listId).Count,
                LeapFrogCount = 0,
                LeapFrogJumpCount = 0,
                PositionJumpCount = 0,
                HoldPosition = -1,
                RepIndex = onListOf,
                IsGeoFence = location.IsGeoActive,
                record?.GuestFirstName,
                record?.GuestLastName,
                record?.GuestComment,
                RowVer = store.RowVersion(personId),
            };
        }));
    }

    private static object PositionRow(Store store, int listId, int personId, int index)
    {
        var floor = store.Floor;
        var list = store.Lists[listId];
        var person = store.FindPerson(personId);
        var record = store.Floor.Record(personId);
        var hold = store.Floor.HoldOf(personId);
        var count = store.Floor.Positions(listId).Count;
        return new
        {
            Id = personId,
            PersonId = personId,
            person.FriendlyName,
            MobileNumber = person.Cell,
            person.AvatarIndex,
            person.TeamColor,
            RowNum = index + 1,
            record.StatusId,
            record.StatusName,
            record.StatusDate,
            record.ListHistoryId,
            record.GuestFirstName,
            record.GuestLastName,
            record.GuestComment,
            Comment = record.GuestComment,
            IsCommentVisible = !string.IsNullOrEmpty(record.GuestComment),
            IsBookmark = floor.IsBookmark(record),
            record.OpportunityTypeId,
            IsFirst = index == 0,
            IsLast = index == count - 1,
            IsOnPoint = index < list.RepsOnPoint,
            HoldPosition = -1,
            IsOnHold = hold != null,
            IsCrmLock = hold?.IsCrmLock ?? false,
            HoldBy = hold?.HeldBy,
            record.TurnToId,
            TurnToFriendlyName = store.FindPerson(record.TurnToId)?.FriendlyName,
            PowerRotationTime = index == 0 ? store.Floor.RotationClock(listId) : null,
            ActivePage = "position",
        };
    }

    private static object ActivityRow(Store store, FloorRecord record)
    {
        var person = store.FindPerson(record.PersonId);
        var hold = store.Floor.HoldOf(record.PersonId);
        return new
        {
            Id = record.PersonId,
            person.FriendlyName,
            MobileNumber = person.Cell,
            person.AvatarIndex,
            person.TeamColor,
            record.StatusId,
            record.StatusName,
            record.StatusDate,
            record.ListHistoryId,
            record.OpportunityTypeId,
            record.GuestFirstName,
            record.GuestLastName,
            record.GuestComment,
            Comment = record.GuestComment,
            IsCommentVisible = !string.IsNullOrEmpty(record.GuestComment),
            IsRowNum = false,
            IsOnHold = hold != null,
            IsCrmLock = hold?.IsCrmLock ?? false,
            HoldBy = hold?.HeldBy,
            record.FinanceLockType,
            record.FinanceTurnToId,
            FinanceTurnToFriendlyName = store.FindPerson(record.FinanceTurnToId)?.FriendlyName,
            record.TurnToId,
            TurnToFriendlyName = store.FindPerson(record.TurnToId)?.FriendlyName,
            record.MgrId,
            ActivePage = "activity",
        };
    }
}

/// <summary>The app's RemoveRepDto and AddRepOppDto (the members read here).</summary>
public sealed class StatusRequest
{
    public int StatusId { get; set; }
    public string StatusName { get; set; }
    public int OpportunityTypeId { get; set; }
}

/// <summary>The app's ReturnRepDto (the members read here).</summary>
public sealed class ReturnRequest
{
    public int StatusId { get; set; }
    public string StatusName { get; set; }
    public string YesNoArray { get; set; }
}

/// <summary>The app's JumpDto (the members read here).</summary>
public sealed class JumpRequest
{
    public int ListIdTo { get; set; }
}

/// <summary>The app's UnAttendedGuestDto (the members read here).</summary>
public sealed class GuestRequest
{
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestComment { get; set; }
    public string UpdatedBy { get; set; }
}

/// <summary>The app's ListMoveDto (the members read here).</summary>
public sealed class MoveRequest
{
    public int MovingRepId { get; set; }
    public int TargetRepId { get; set; }
}

/// <summary>The app's CommentDto (the members read here).</summary>
public sealed class CommentRequest
{
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestComment { get; set; }
}
