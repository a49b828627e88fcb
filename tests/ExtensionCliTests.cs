using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

// Runs ExtensionCli as a user does, against the local-service stub and an origin page served here.
public sealed class ExtensionCliTests : IDisposable
{
    private const string Page = "<!DOCTYPE html><html><head><meta http-equiv=\"Content-Security-Policy\" content=\"script-src 'self'\">"
        + "<script>var own = 1;</script></head><body>é</body></html>";
    private readonly string _profiles = Directory.CreateTempSubdirectory().FullName;
    private readonly int _stubPort = FreePort();
    private readonly string _originUrl = $"http://127.0.0.1:{FreePort()}/";
    private readonly HttpListener _origin = new();
    private readonly List<Process> _processes = [];

    public ExtensionCliTests()
    {
        var stub = StartDotnet("run", Path.Combine(AppContext.BaseDirectory, "../../../../002_Interfaces/stubs/CliServiceStub.cs"),
            "--", _profiles, $"{_stubPort}");
        WaitForLine(stub, "Serving");
        _origin.Prefixes.Add(_originUrl);
        _origin.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                var context = await _origin.GetContextAsync();
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.Headers["Content-Security-Policy"] = "default-src 'self'";
                context.Response.Close(Encoding.UTF8.GetBytes(Page), false);
            }
        });
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    private static void WaitForLine(Process process, string text)
    {
        while (process.StandardOutput.ReadLine()?.Contains(text) == false)
        {
        }
    }

    private Process StartDotnet(params string[] args)
    {
        var process = Process.Start(new ProcessStartInfo("dotnet", args) { RedirectStandardOutput = true, RedirectStandardError = true });
        _processes.Add(process);
        return process;
    }

    private Process StartCli(params string[] args) =>
        StartDotnet([Path.Combine(AppContext.BaseDirectory, "ExtensionCli.dll"), "--cliUrl", $"http://127.0.0.1:{_stubPort}", .. args]);

    private async Task<int> RunCli(params string[] args)
    {
        var cli = StartCli(args);
        await cli.WaitForExitAsync();
        Assert.Equal("", await cli.StandardError.ReadToEndAsync());
        return cli.ExitCode;
    }

    // Starts the proxy for a new profile and returns a client that goes through it.
    private HttpClient StartProxy(params string[] args)
    {
        var port = FreePort();
        var profileId = Guid.NewGuid();
        File.WriteAllText(Path.Combine(_profiles, $"{profileId}.json"),
            $$"""{"generatedCode":{"script":"window.spoofed = 1;"},"operationPort":{{port}},"needLookup":true}""");
        WaitForLine(StartCli(["--profileId", $"{profileId}", .. args]), "listens");
        return new HttpClient(new HttpClientHandler { Proxy = new WebProxy($"http://127.0.0.1:{port}") });
    }

    [Fact]
    public async Task InjectsTheScriptIntoPagesAndPassesOtherResponsesOn()
    {
        using var client = StartProxy();
        var response = await client.GetAsync(_originUrl);
        var html = await response.Content.ReadAsStringAsync();

        Assert.StartsWith("<!DOCTYPE html><html><head><script>var locationInfo = {\"ip\":\"127.0.0.1\",\"timeZone\":", html);
        Assert.Contains("window.spoofed = 1;</script><script>var own = 1;</script></head><body>é</body>", html);
        Assert.DoesNotContain("Content-Security-Policy", html);
        Assert.False(response.Headers.Contains("Content-Security-Policy"));
        Assert.Equal(Encoding.UTF8.GetByteCount(html), response.Content.Headers.ContentLength);
        var lookupUrl = $"http://127.0.0.1:{_stubPort}/lookup";
        Assert.Equal(await new HttpClient().GetByteArrayAsync(lookupUrl), await client.GetByteArrayAsync(lookupUrl));
    }

    [Fact]
    public async Task DummySpoofingLeavesThePageUnaltered()
    {
        using var client = StartProxy("--dummySpoofing");
        var response = await client.GetAsync(_originUrl);

        Assert.Equal(Page, await response.Content.ReadAsStringAsync());
        Assert.True(response.Headers.Contains("Content-Security-Policy"));
    }

    [Fact]
    public async Task MissingProfileIdExitsTwoWithNoOutput()
    {
        Assert.Equal(2, await RunCli());
        Assert.Equal("", await _processes[^1].StandardOutput.ReadToEndAsync());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task UnknownProfileOrServiceDownExitsOne(bool serviceDown)
    {
        if (serviceDown)
        {
            _processes[0].Kill(true);
            await _processes[0].WaitForExitAsync();
        }

        Assert.Equal(1, await RunCli("--profileId", $"{Guid.NewGuid()}"));
        Assert.Contains("FTL]", await _processes[^1].StandardOutput.ReadToEndAsync());
    }

    public void Dispose()
    {
        _processes.ForEach(process => process.Kill(true));
        _origin.Close();
        Directory.Delete(_profiles, true);
    }
}
