/*
 * Drives the plugin's entry point against the stub host and checks its log output: StartAndStop
 * installs a PluginLog over a StringWriter plus the given operations, creates and disposes the
 * entry point, and returns the captured text. The Sentry test runs it twice, the second time
 * reporting to a local SentryServer.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Resto.Front.Api;
using Sentry.Serilog;
using Xunit;

public class EntryPointTests
{
    private static string StartAndStop(HostOperations operations)
    {
        var log = new StringWriter();
        PluginContext.Log = new PluginLog(log);
        PluginContext.Operations = operations;
        new Plugin.EntryPoint().Dispose();
        return log.ToString();
    }

    [Fact]
    public async Task StartsAndStopsWithItsLogInTheHostLogAndReportsToSentry()
    {
        var host = new HostOperations
        {
            Terminal = new Terminal { Name = "Till 1" },
            Restaurant = new Restaurant { Name = "Pelmeni", DepartmentCode = "042" },
        };
        var lines = "INFO Plugin runs on terminal \"Till 1\"\n" +
            "WARN Start project:\"%plugin_project_name%\", version:\"0.1.80\", env:\"dev\"\n" +
            "INFO Plugin stops\nINFO Plugin stopped.\n";
        Assert.Equal(lines, StartAndStop(host));

        // The listener starts before the DSN is set, so the envelope is not missed; the DSN's host
        // and port match it, and the SDK's path falls under its /api/ prefix.
        var envelope = Task.Run(new SentryServer(47117).ReceiveEnvelope);
        Environment.SetEnvironmentVariable("SENTRY_DSN", "http://key@127.0.0.1:47117/1");
        Assert.Equal(lines, StartAndStop(host));
        Environment.SetEnvironmentVariable("SENTRY_DSN", null);

        // Throws TimeoutException if nothing arrives within ten seconds.
        var text = await envelope.WaitAsync(TimeSpan.FromSeconds(10));
        foreach (var part in new[] { "\"message\":\"Start project:", "\"level\":\"warning\"",
            "\"TerminalName\":\"Till 1\",", "\"RestaurantName\":\"Pelmeni\",", "\"DepartmentCode\":\"042\"" })
        {
            Assert.Contains(part, text);
        }
    }

    [Fact]
    public void LogsAnErrorWhenTheHostSetsNoOperations()
    {
        var log = StartAndStop(null);

        Assert.StartsWith("ERROR ", log);
        Assert.EndsWith("INFO Plugin stopped.\n", log);
    }
}
