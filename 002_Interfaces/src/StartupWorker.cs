using Client.SpoofingEngine.Domain;
using Client.SpoofingEngine.Interfaces;
using Microsoft.Extensions.Logging;
using System.Net.Http.Json;

class StartupWorker(SpoofingOptions options, ISpoofingEngineSettings settings, ILocationInfo locationInfo,
    ApplicationState state, Func<TrafficRouter> routerFactory, IProxyHost proxyHost, ILogger<StartupWorker> logger)
{
    /// <summary>
    /// Loads the profile's settings from the local service, looks up its exit when asked to, then
    /// runs the proxy. Every failure before the proxy runs is thrown to the caller.
    /// </summary>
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

        logger.LogInformation("Profile {ProfileId}: proxy on 127.0.0.1:{Port}, dummy spoofing {Dummy}",
            settings.ProfileId, settings.OperationPort, state.DummySpoofing);
        await proxyHost.StartAsync();
    }
}
