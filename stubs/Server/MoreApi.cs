// Stand-in for the app's backend server: the endpoints of IDataService behind the LIST page's more
// hub (FinanceReps, WaiterListAdd, ReAssignSalesWaiterToFinance, UnAssignReAssignRepFromLinkMobile,
// AddDownListClient, RepIntro, RepIntroComplete, ManagerIntroMarkV2), working on the floor's state.
namespace Lordanex.Server;

public static class MoreApi
{
    public static void MapMoreApi(this RouteGroupBuilder api, Store store)
    {
        var floor = store.Floor;

        // [Get("/list/{id}/financereps")] FinanceReps(int) → List<RepSelectDto>: the finance people
        // of the list's linked finance list who are not with a guest; no content when the list
        // links to no finance list.
        api.MapGet("/list/{id}/financereps", (int id) =>
        {
            if (!store.Lists.TryGetValue(id, out var list)) return Results.NotFound();
            if (list.LinkFinListId is not int financeListId) return Results.NoContent();
            return Results.Ok(floor.Locked(() => store.Seed.People
                .Where(p => p.IsFinance && p.IsActive && p.ListIds.Contains(financeListId) && !FinanceBusy(floor, p.PersonId))
                .Select(p => new { p.PersonId, p.FriendlyName, FinanceListId = financeListId, p.AvatarIndex })
                .ToList()));
        });

        // [Post("/list/{id}/waiterlist/add/{fromPersonId}/link/{toPersonId}")] WaiterListAdd → bool:
        // the sales rep's guest goes to the finance rep, or to the wait queue when toPersonId is 0.
        api.MapPost("/list/{id}/waiterlist/add/{fromPersonId}/link/{toPersonId}", (int id, int fromPersonId, int toPersonId) =>
            Results.Ok(floor.Locked(() => LinkFinance(store, floor.Record(fromPersonId), id, toPersonId))));

        // [Post("/list/{id}/waiterlist/reassign/{salesPersonId}/link/{financePersonId}")] ReAssignSalesWaiterToFinance → bool
        api.MapPost("/list/{id}/waiterlist/reassign/{salesPersonId}/link/{financePersonId}", (int id, int salesPersonId, int financePersonId) =>
            Results.Ok(floor.Locked(() => LinkFinance(store, floor.Record(salesPersonId), id, financePersonId))));

        // [Post("/list/{id}/waiterlist/unassign/{financePersonId}/listhistoryid/{listhistoryid}")] UnAssignReAssignRepFromLinkMobile → bool
        api.MapPost("/list/{id}/waiterlist/unassign/{financePersonId}/listhistoryid/{listhistoryid}", (int id, int financePersonId, int listhistoryid) =>
            Results.Ok(floor.Locked(() =>
            {
                var record = floor.Activity(id).FirstOrDefault(r => r.ListHistoryId == listhistoryid);
                return record != null && record.FinanceLockType == 1 && LinkFinance(store, record, id, financePersonId);
            })));

        // [Post("/list/{listId}/add/client/{userId}")] AddDownListClient([Body] AddRepOppDto, int, int) → bool:
        // a rep out with a guest takes on another client (a new visit on the option's status).
        api.MapPost("/list/{listId}/add/client/{userId}", (int listId, int userId, StatusRequest client) => Results.Ok(floor.Locked(() =>
        {
            var record = floor.Record(userId);
            if (record == null || record.ListId != listId || record.StatusId == Floor.OnList) return false;
            floor.SetStatus(userId, listId, client.StatusId, null, client.OpportunityTypeId, keepPlace: floor.IsBookmark(record));
            return true;
        })));

        // [Post("/list/{id}/user/{userid}/repintro/add/{groomId}/{groomName}/{timeOffset}/{historyId}")] RepIntro → bool:
        // the rep out with the guest (groomId) introduces a waiting rep (userid); each names the other.
        api.MapPost("/list/{id}/user/{userid}/repintro/add/{groomId}/{groomName}/{timeOffset}/{historyId}", (int id, int userid, int groomId) =>
            Results.Ok(floor.Locked(() =>
            {
                var waiting = floor.Record(userid);
                var groom = floor.Record(groomId);
                if (waiting == null || groom == null || waiting.StatusId != Floor.OnList || waiting.TurnToId != 0 || groom.TurnToId != 0) return false;
                waiting.TurnToId = groomId;
                groom.TurnToId = userid;
                return true;
            })));

        // [Post("/list/{id}/user/{userid}/repintro/complete/{groomId}/{timeOffset}")] RepIntroComplete → bool
        api.MapPost("/list/{id}/user/{userid}/repintro/complete/{groomId}/{timeOffset}", (int userid, int groomId) =>
            Results.Ok(floor.Locked(() =>
            {
                var groom = floor.Record(groomId);
                if (groom == null || groom.TurnToId != userid) return false;
                groom.TurnToId = 0;
                if (floor.Record(userid) is { } waiting && waiting.TurnToId == groomId) waiting.TurnToId = 0;
                return true;
            })));

        // [Post("/list/{id}/user/{userid}/mgrintro/add/{managerId}/{managerName}/{historyId}/{timeoffSet}/{currentuserid}")] ManagerIntroMarkV2 → bool
        api.MapPost("/list/{id}/user/{userid}/mgrintro/add/{managerId}/{managerName}/{historyId}/{timeoffSet}/{currentuserid}", (int userid, int managerId, int historyId) =>
            Results.Ok(floor.Locked(() =>
            {
                var record = floor.Record(userid);
                if (record == null || store.FindPerson(managerId) == null || record.StatusId == Floor.OnList) return false;
                record.MgrId = managerId;
                if (floor.VisitOf(historyId) is { } visit) visit.MgrId = managerId;
                return true;
            })));
    }

    private static bool FinanceBusy(Floor floor, int financePersonId) =>
        floor.Records.Any(r => r.FinanceTurnToId == financePersonId);

    private static bool LinkFinance(Store store, FloorRecord record, int listId, int financePersonId)
    {
        if (record == null || record.ListId != listId || record.StatusId == Floor.OnList) return false;
        if (financePersonId != 0 && store.FindPerson(financePersonId) is not { IsFinance: true }) return false;
        record.FinanceLockType = 1;
        record.FinanceTurnToId = financePersonId;
        if (store.Floor.VisitOf(record.ListHistoryId) is { } visit) visit.FinancePersonId = financePersonId;
        return true;
    }
}
