// Small working replacement for Sentry.Serilog, which is not served here: it hands the work on to
// the Sentry SDK.
using System;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Unset, both default to Verbose here. Sentry.Serilog defaults to Information for
        /// breadcrumbs and Error for events.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public static class SentrySinkExtensions
    {
        public static global::Serilog.LoggerConfiguration Sentry(this LoggerSinkConfiguration writeTo,
            Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            SentrySdk.Init(options);
            return writeTo.Sink(new SentrySink(options));
        }
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options;

        public SentrySink(SentrySerilogOptions options) => this.options = options;

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            // Serilog's Verbose..Fatal is 0..5, Sentry's Debug..Fatal 0..4.
            var level = Math.Max(0, (int)logEvent.Level - 1);
            if (logEvent.Level >= options.MinimumEventLevel)
                SentrySdk.CaptureEvent(
                    new SentryEvent(logEvent.Exception) { Message = message, Level = (SentryLevel)level });
            if (logEvent.Level >= options.MinimumBreadcrumbLevel)
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)(level - 1));
        }

        public void Dispose() => SentrySdk.Close();
    }
}
