using Client.SpoofingEngine.Domain;
using Client.SpoofingEngine.Interfaces;
using System.Net.Http.Json;

class StartupWorker(SpoofingOptions options, ISpoofingEngineSettings settings, ILocationInfo locationInfo,
    ApplicationState state, Func<TrafficRouter> routerFactory, IProxyHost proxyHost)
{
    // Every failure before the proxy runs is thrown to the caller.
    public async Task StartAsync()
    {
        state.DummySpoofing = options.DummySpoofing;
        var cliUrl = options.CliUrl.TrimEnd('/');
        using (var client = new HttpClient())
        {
            settings.Update(await client.GetFromJsonAsync<SpoofingEngineSettings>($"{cliUrl}/profiles/{options.ProfileId}/settings"));
        }

        if (settings.NeedLookup)
        {
            // The router is made only now, so it already goes through the profile's proxy.
            using var response = await routerFactory().SendAsync(new HttpRequestMessage(HttpMethod.Get, $"{cliUrl}/lookup"));
            var found = await response.EnsureSuccessStatusCode().Content.ReadFromJsonAsync<LocationInfo>();
            locationInfo.Ip = found.Ip;
            locationInfo.TimeZone = found.TimeZone;
        }

        await proxyHost.StartAsync();
    }
}
