/*
 * Runs the plug-in inside the example host and checks the lines that reach the host's console. The
 * tests cover a load with a settings file, a load without one, and the error format of the Serilog
 * sink. Each test starts from the constructor, which sets a new Host on PluginContext and writes
 * the settings file again.
 */
using System;
using System.IO;
using Example;
using Plugin;
using Plugin.Extension;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

// Static state: one class, so one test at a time.
public class PluginTests
{
    private static readonly string SettingsFile = Path.Combine(AppContext.BaseDirectory, "NewPay.config");

    public PluginTests()
    {
        var host = new Host();
        PluginContext.Log = host;
        PluginContext.Operations = host;
        File.WriteAllText(SettingsFile, "<NewPayConfig><UserToken>token-1</UserToken></NewPayConfig>");
    }

    /// <summary>
    /// Sends standard output to a buffer while the action runs and returns the nonempty lines the
    /// host wrote.
    /// </summary>
    private static string[] HostLog(Action action)
    {
        var console = new StringWriter();
        Console.SetOut(console);
        action();
        return console.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void LoadReadsSettingsAndStartsMainAndUnloadStopsIt()
    {
        EntryPoint plugin = null;
        var load = HostLog(() => plugin = new EntryPoint());
        Assert.Equal("token-1", Plugin.NewPay.PluginContext.Config.UserToken);
        Assert.Contains("INFO  Main runs", load);
        Assert.Contains(load, line => line.StartsWith("WARN  Start project:"));
        SentryEvent sent = null;
        // The event processor catches the next event that is sent, so the test can read its
        // UserToken tag, which must not be the raw token.
        SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => sent = e));
        SentrySdk.CaptureMessage("tagged");
        Assert.NotEqual("token-1", sent.Tags["UserToken"]);
        Assert.Equal(new[] { "INFO  Main stopped", "INFO  Plugin stopped." }, HostLog(plugin.Dispose));
    }

    [Fact]
    public void FailedStartLogsItsErrorAndStillUnloads()
    {
        // Without the file, File.OpenRead throws FileNotFoundException, whose message starts with
        // "Could not find file". The start must log that error and skip its start warning, and
        // unloading must still log "Plugin stopped." last.
        File.Delete(SettingsFile);
        var log = HostLog(() => new EntryPoint().Dispose());
        Assert.Contains(log, line => line.StartsWith("ERROR Could not find file"));
        Assert.DoesNotContain(log, line => line.StartsWith("WARN  Start"));
        Assert.Equal("INFO  Plugin stopped.", log[^1]);
    }

    [Fact]
    public void IikoSinkWritesErrorsWithTheirException()
    {
        // The event renders as "failed 1", and the exception's message is added after the bar.
        var logger = new LoggerConfiguration().WriteTo.IikoSink().CreateLogger();
        var log = HostLog(() => logger.Error(new InvalidOperationException("boom"), "failed {Step}", 1));
        Assert.Equal(new[] { "ERROR failed 1 | boom" }, log);
    }
}
