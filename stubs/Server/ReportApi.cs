// Stand-in for the app's backend server: the Reports endpoint of IDataService, its tiles computed
// from the floor's visit log for the date range asked (1 today, 2 yesterday, 4 month to date).
namespace Lordanex.Server;

public static class ReportApi
{
    private static readonly string[] RoadToSale = { "Test drive", "Proposal", "Sold" };
    private const int MgrIntroQuestion = 5;

    public static void MapReportApi(this RouteGroupBuilder api, Store store)
    {
        // [Get("/location/{id}/getdashreportdata/v3/{listid}/{personid}/{timeoffset}/{daterange}/...")] Reports → List<ReportDto>
        api.MapGet("/location/{id}/getdashreportdata/v3/{listid}/{personid}/{timeoffset}/{daterange}/{sdate}/{edate}/{servicetypeid}/{visittype}/{q31}/{q32}/{q33}/{mgrintro}/{dynq1}/{dynq2}/{dynq3}/{dynq4}",
            (int listid, int personid, int daterange) =>
            {
                if (!store.Lists.TryGetValue(listid, out var list) || store.FindPerson(personid) is not { } person) return Results.NotFound();
                var today = Store.LocalNow(list.TimeOffset).Date;
                var (from, to, title) = daterange switch
                {
                    2 => (today.AddDays(-1), today, "YESTERDAY"),
                    4 => (new DateTime(today.Year, today.Month, 1), today.AddDays(1), "MTD"),
                    _ => (today, today.AddDays(1), "TODAY"),
                };
                // A rep sees their own visits; the others see the whole list.
                var visits = store.Floor.Locked(() => store.Floor.Visits
                    .Where(v => v.ListId == listid && v.Started >= from && v.Started < to && (person.RoleId != Roles.Representative || v.PersonId == personid))
                    .ToList());
                var returns = visits.Where(v => v.Returned != null && v.ReturnStatusId > 0).ToList();
                var tiles = new[] { Opportunities(list, visits), Returns(list, returns), RoadToSaleTile(returns), TimeTile(visits) };
                return Results.Ok(new[]
                {
                    new { Id = listid, Name = list.ListName, RangeTitle = title, RangeText = $"{from:d MMM} - {to.AddDays(-1):d MMM}", CurResult = tiles[0].CurrResult, Tiles = tiles },
                });
            });
    }

    private static Tile Opportunities(ListConfig list, List<Visit> visits)
    {
        var opportunities = visits.Where(v => v.OpportunityTypeId > 0).ToList();
        var items = list.Tree.RemoveOptions.Where(o => o.OpportunityTypeId > 0)
            .Select(o => Item(o.StatusName, opportunities.Count(v => Floor.BaseStatus(v.StatusId) == o.StatusId), opportunities.Count));
        return new Tile("Opportunities", 1, opportunities.Count, items);
    }

    private static Tile Returns(ListConfig list, List<Visit> returns)
    {
        var items = list.Tree.ReturnOptions.Select(o => Item(o.StatusName, returns.Count(v => v.ReturnStatusId == o.StatusId), returns.Count));
        return new Tile("Returns", 2, returns.Count, items);
    }

    private static Tile RoadToSaleTile(List<Visit> returns)
    {
        var items = RoadToSale.Select((name, i) => Item(name, returns.Count(v => v.Answers.GetValueOrDefault(i + 1)), returns.Count))
            .Append(Item("Manager intro", returns.Count(v => v.Answers.GetValueOrDefault(MgrIntroQuestion) || v.MgrId > 0), returns.Count));
        return new Tile("Road to Sale", 3, returns.Count(v => v.Answers.GetValueOrDefault(3)), items);
    }

    /// <summary>The average time away of the returned visits, as minutes:seconds.</summary>
    private static Tile TimeTile(List<Visit> visits)
    {
        var times = visits.Where(v => v.Returned != null).Select(v => (v.Returned.Value - v.Started).TotalSeconds).ToList();
        var average = TimeSpan.FromSeconds(times.Count == 0 ? 0 : times.Average());
        var text = $"{(int)average.TotalMinutes}:{average.Seconds:00}";
        return new Tile("Time with Guest", 4, (int)average.TotalMinutes, new[] { new DataItem { Name = "Average Time", Result = text, ResultTime = text } });
    }

    private static DataItem Item(string name, int count, int of) => new()
    {
        Name = name,
        Result = count.ToString(),
        Percent = of == 0 ? 0 : (int)Math.Round(100.0 * count / of),
        UseInChart = true,
    };

    /// <summary>A report tile (the app's RepAccTile) with its chart items (DataItem).</summary>
    private sealed record Tile(string Name, int StatusId, int CurrResult, IEnumerable<DataItem> DataItems);

    private sealed class DataItem
    {
        public string Name { get; set; }
        public string Result { get; set; }
        public string ResultTime { get; set; }
        public int Percent { get; set; }
        public bool UseInChart { get; set; }
    }
}
