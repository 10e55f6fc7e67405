// Stand-in for the app's backend server: the IFunctionService endpoints (ServerTime, SendSms), with
// routes in IDataService's style.
using System.Globalization;

namespace Lordanex.Server;

public static class FunctionApi
{
    public static void MapFunctionApi(this RouteGroupBuilder api, Store store)
    {
        // [Get("/server/time/{timeOffset}")] ServerTime(int) → "yyyy-MM-ddTHH:mm:ss" (a JSON string)
        api.MapGet("/server/time/{timeOffset}", (int timeOffset) =>
            Results.Json(Store.LocalNow(timeOffset).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

        // [Post("/sms/send")] SendSms([Body] SmsDto) → true when the number belongs to a user
        api.MapPost("/sms/send", (SmsRequest sms) =>
        {
            var person = store.FindByCell(sms?.MobileNumber);
            if (person == null) return Results.Ok(false);
            Store.Sms(person.Cell, $"your code is {sms.Token}");
            return Results.Ok(true);
        });
    }
}

/// <summary>The app's SmsDto.</summary>
public sealed class SmsRequest
{
    public string MobileNumber { get; set; }
    public string Token { get; set; }
}
