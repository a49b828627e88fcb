/*
 * Builds the Autofac container: it registers logging for the build configuration, then the
 * settings, state, proxy host and pipeline stage types, and finally runs the caller's callback
 * before building. Logging goes through Microsoft.Extensions.Logging backed by Serilog, and a
 * build with neither DEBUG nor RELEASE defined registers no logging.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using System;
using System.Diagnostics;
using System.IO;

static class ContainerBootstrap
{
#pragma warning disable 1591
    public static IContainer BuildContainer(Action<ContainerBuilder> builderCfg = null)
    {
        var builder = new ContainerBuilder();

        // The compiler keeps or drops each call according to the DEBUG and RELEASE symbols, so a
        // standard Debug or Release build runs exactly one of them.
        ConfigureDevelopment(builder);
        ConfigureRelease(builder);

        builder.RegisterType<StartupWorker>();
        builder.RegisterType<Client.SpoofingEngine.Domain.SpoofingEngineSettings>().As<Client.SpoofingEngine.Interfaces.ISpoofingEngineSettings>().SingleInstance();
        builder.RegisterType<Client.SpoofingEngine.Domain.LocationInfo>().As<Client.SpoofingEngine.Domain.ILocationInfo>().SingleInstance();
        builder.RegisterType<ApplicationState>().SingleInstance();
        builder.RegisterType<WorkerService>().As<IProxyHost>().SingleInstance();
        builder.RegisterType<RequestPipeline>();
        builder.RegisterType<TrafficRouter>();
        builder.RegisterType<HtmlParsingStage>();
        builder.RegisterType<ScriptInjectionStage>();
        builder.RegisterType<HtmlRewriteStage>();
        builder.RegisterType<HeaderRewriteStage>();
        builder.RegisterType<CspHeaderStage>();
        builder.RegisterType<DisposalStage>();
        
        // Runs last, so the caller's registrations, such as the parsed command-line options,
        // override any earlier default for the same service.
        builderCfg?.Invoke(builder);
        return builder.Build();
    }

    [Conditional("DEBUG")]
    private static void ConfigureDevelopment(ContainerBuilder builder)
    {
        var logger = new LoggerConfiguration()
            .MinimumLevel.Verbose()
            .WriteTo.Console()
            .CreateLogger();
        
        var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
        services.AddLogging(cfg =>
        {
            cfg.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Trace);
            cfg.AddSerilog(logger, dispose: true);
        });
        
        builder.Populate(services);
    }
    
    [Conditional("RELEASE")]
    private static void ConfigureRelease(ContainerBuilder builder)
    {
        var currentProcess = Process.GetCurrentProcess();
        // MainModule can be null, and GetDirectoryName then returns null, so the app domain base
        // directory is used instead.
        var directory = Path.GetDirectoryName(currentProcess.MainModule?.FileName)
                        ?? AppDomain.CurrentDomain.BaseDirectory;
        var logPath = Path.Combine(directory, "Privotix/Logs", "ExtensionCli.log");

        // Each sink writes through a background buffer of 10000 events, and with blockWhenFull
        // false, events are dropped when a buffer is full instead of stalling the caller. The file
        // keeps Information and above, rolls daily and keeps 31 files.
        var logger = new LoggerConfiguration()
            .MinimumLevel.Verbose()
            .WriteTo.Async(a => a.Console(), blockWhenFull: false, bufferSize: 10000)
            .WriteTo.Async(a => a.File(logPath, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information, rollingInterval:RollingInterval.Day, retainedFileCountLimit: 31), blockWhenFull: false, bufferSize: 10000)
            .CreateLogger();
        
        var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
        services.AddLogging(cfg =>
        {
            // Trace lets every level through to Serilog, which applies its own minimum and sink
            // filters, and dispose: true disposes and flushes the Serilog logger along with the
            // provider.
            cfg.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Trace);
            cfg.AddSerilog(logger, dispose: true);
        });
        
        builder.Populate(services);
    }
}
