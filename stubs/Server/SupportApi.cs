// Stand-in for the app's backend server: the support endpoint of IDataService (MobileSupportMessage),
// which mails a message (the app's log) to a support address: here the mail is printed on the
// server's console, one line for its header and one for each line of the message.
namespace Lordanex.Server;

public static class SupportApi
{
    public static void MapSupportApi(this RouteGroupBuilder api, Store store)
    {
        // [Post("/support/{toEmail}/message/log/")] MobileSupportMessage([Body] SupportMailDto, string) → true when sent
        api.MapPost("/support/{toEmail}/message/log", (string toEmail, SupportMail mail) =>
        {
            var lines = (mail.Message ?? "").Split("</br>", StringSplitOptions.RemoveEmptyEntries);
            Console.WriteLine($"[support] to {toEmail}: {mail.Subject} ({lines.Length} lines)");
            foreach (var line in lines)
                Console.WriteLine("[support]   " + line);
            return Results.Ok(true);
        });
    }
}

/// <summary>The app's SupportMailDto.</summary>
public sealed class SupportMail
{
    public string Subject { get; set; }
    public string Message { get; set; }
}
