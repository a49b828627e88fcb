using Client.SpoofingEngine.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Net;

class WorkerService(ISpoofingEngineSettings settings, Func<TrafficRouter> routerFactory, Func<RequestPipeline> pipelineFactory,
    ILogger<WorkerService> logger) : IProxyHost
{
    public async Task StartAsync()
    {
        var router = routerFactory();
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, settings.OperationPort));
        await using var app = builder.Build();
        app.Run(async context =>
        {
            var request = new HttpRequestMessage(new HttpMethod(context.Request.Method), context.Request.GetEncodedUrl());
            if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
            {
                request.Content = new StreamContent(context.Request.Body);
            }

            // The router asks for the encodings it can decode itself, so the client's list is left out.
            foreach (var header in context.Request.Headers.Where(h => h.Key != "Accept-Encoding"))
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value.ToArray()))
                {
                    request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value.ToArray());
                }
            }

            await pipelineFactory().RunAsync(context, await router.SendAsync(request));
        });
        await app.StartAsync();
        logger.LogInformation("Proxy for profile {ProfileId} listens on 127.0.0.1:{Port}", settings.ProfileId, settings.OperationPort);
        await app.WaitForShutdownAsync();
    }
}
