/*
 * Entry point: parses the command line while building the container, then resolves StartupWorker
 * in a lifetime scope and awaits its start. Invalid arguments end the process with exit code 2,
 * and any exception from the start ends it with code 1.
 */
using Autofac;
using CommandLine;
using Microsoft.Extensions.Logging;

using Serilog;
using System.Threading.Tasks;
using System;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        RunAsync(args).GetAwaiter().GetResult();
    }

    public static async Task RunAsync(string[] args)
    {
        Log.Logger = new LoggerConfiguration()
            .Enrich.FromLogContext()
            .MinimumLevel.Override("Microsoft", Serilog.Events.LogEventLevel.Warning)
            .MinimumLevel.Override("System", Serilog.Events.LogEventLevel.Warning)
            .CreateLogger();

        var container = ContainerBootstrap.BuildContainer(c =>
        {
            // With HelpWriter set to TextWriter.Null, parse errors print nothing and the process
            // just exits with code 2.
            var parser = new Parser(cfg => cfg.HelpWriter = TextWriter.Null);
            parser.ParseArguments<SpoofingOptions>(args)
                .WithParsed(a => c.RegisterInstance(a)
                    .As<SpoofingOptions>())
                .WithNotParsed(err => Environment.Exit(2));
        });
        // Taken from the container, whose logger has the console and file sinks.
        var logger = container.Resolve<ILogger<Program>>();

        await using var scope = container.BeginLifetimeScope();
        try
        {
            await scope.Resolve<StartupWorker>()
                .StartAsync();
        }
        catch (Exception e)
        {
            logger.LogCritical(e.Message);
            // Environment.Exit does not dispose the container, so this pause gives the buffered
            // log sinks a moment to write the message.
            await Task.Delay(TimeSpan.FromSeconds(1));
            Environment.Exit(1);
        }
    }
}
