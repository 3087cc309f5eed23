/*
 * Forwards Serilog events to the host's log as their rendered message text. Error and Fatal go to
 * Error together with the event's exception, Warning goes to Warn, and Verbose, Debug and
 * Information go to Info.
 */
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin.Extension
{
    public sealed class IikoSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= LogEventLevel.Error)
                PluginContext.Log.Error(message, logEvent.Exception);
            else if (logEvent.Level == LogEventLevel.Warning)
                PluginContext.Log.Warn(message);
            else
                PluginContext.Log.Info(message);
        }
    }

    public static class IikoSinkExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration writeTo) =>
            writeTo.Sink(new IikoSink());
    }
}
