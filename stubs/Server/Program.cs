// Stand-in for the app's backend server: the lordanex REST API the app reaches through Refit
// (IDataService, IFunctionService) under /api/v1, on 127.0.0.1, with in-memory state loaded from a
// seed file. Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--seed PATH]
// (the seed path may also come from LORDANEX_SEED; by default seed.json beside the server).
using System.Text.Json.Serialization;
using Lordanex.Server;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o =>
    o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);

var seedPath = builder.Configuration["seed"]
               ?? Environment.GetEnvironmentVariable("LORDANEX_SEED")
               ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var store = new Store(SeedData.Load(seedPath));

var app = builder.Build();

// The app's routes may end in a slash; one request line a call on the console.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value ?? "";
    if (path.Length > 1 && path.EndsWith('/'))
        context.Request.Path = path.TrimEnd('/');
    await next();
    Console.WriteLine($"[api] {context.Request.Method} {path} -> {context.Response.StatusCode}");
});
app.UseRouting();

var api = app.MapGroup("/api/v1");
api.MapSessionApi(store);
api.MapLocationApi(store);
api.MapListApi(store);
api.MapMoreApi(store);
api.MapReportApi(store);
api.MapDriveApi(store);
api.MapFunctionApi(store);
api.MapEventApi(store);
api.MapMessageApi(store);
api.MapSupportApi(store);

Console.WriteLine($"[server] seed {seedPath}: {store.People.Count} people, {store.Locations.Count} locations, {store.Lists.Count} lists");
app.Run();
