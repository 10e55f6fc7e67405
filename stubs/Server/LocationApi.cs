// Stand-in for the app's backend server: the location endpoints of IDataService (LocationHours;
// the app's "ping" counts 7 rows as a working connection).
namespace Lordanex.Server;

public static class LocationApi
{
    public static void MapLocationApi(this RouteGroupBuilder api, Store store)
    {
        // [Get("/location/{id}/hours/")] LocationHours(int) → List<LocationHoursDto>
        api.MapGet("/location/{id}/hours", (int id) =>
            store.FindLocation(id) is { } location ? Results.Ok(location.Hours) : Results.NotFound());
    }
}
