// Stand-in for the desktop application's local service that ExtensionCli asks at --cliUrl; not the real service.
#:property PublishAot=false
using System.Net;
using System.Text.Json;

var folder = args[0];
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{args[1]}/");
listener.Start();
Console.WriteLine($"Serving {folder} on http://127.0.0.1:{args[1]}/");
while (true)
{
    var context = await listener.GetContextAsync();
    var segments = context.Request.Url!.AbsolutePath.Trim('/').Split('/');
    byte[]? body = null;
    if (segments is ["lookup"])
    {
        body = JsonSerializer.SerializeToUtf8Bytes(new { ip = context.Request.RemoteEndPoint.Address.ToString(), timeZone = TimeZoneInfo.Local.Id });
    }
    else if (segments is ["profiles", var id, "settings"] && Guid.TryParse(id, out var profileId)
             && File.Exists(Path.Combine(folder, $"{profileId}.json")))
    {
        body = File.ReadAllBytes(Path.Combine(folder, $"{profileId}.json"));
    }

    context.Response.StatusCode = body == null ? 404 : 200;
    context.Response.ContentType = "application/json";
    context.Response.Close(body ?? [], false);
}
