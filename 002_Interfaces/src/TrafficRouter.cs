using Client.SpoofingEngine.Interfaces;
using System.Net;

class TrafficRouter
{
    private readonly HttpClient _client;

    public TrafficRouter(ISpoofingEngineSettings settings)
    {
        var server = settings.ProxyServer;
        var handler = new HttpClientHandler
        {
            AllowAutoRedirect = false,
            UseCookies = false,
            AutomaticDecompression = DecompressionMethods.All,
            UseProxy = server != null
        };
        if (server != null)
        {
            // ProxyConnectionType is the proxy's scheme, such as http or socks5.
            handler.Proxy = new WebProxy($"{settings.ProxyConnectionType}://{server.Host}:{server.Port}")
            {
                Credentials = server.Login == null ? null : new NetworkCredential(server.Login, server.Password)
            };
        }

        _client = new HttpClient(handler);
    }

    public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request) => _client.SendAsync(request);
}
