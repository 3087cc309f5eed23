/*
 * Starts and stops the plugin inside the host front application. The constructor builds a Serilog
 * logger with a Sentry sink and a host log sink, initializes the NewPay context and the view
 * session, then hands a shared stack of disposables to Main.Run. Any startup exception goes to the
 * host log instead of propagating. Dispose reverses this: it stops Main, disposes every stacked
 * item newest first, shuts the view session down and flushes the logger, logging each failure and
 * carrying on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Plugin.NewPay;
using Plugin.NewPay.App.Helpers;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(82056518)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Shared with Main.Run; Dispose pops and disposes whatever it holds, in last-in-first-out
        /// order.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(
                    subscriptions
                    );

                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-fps", "0.14.14", "market");
            }
            catch (Exception e)
            {
                // A failure in any step skips the remaining steps, including the startup warning,
                // but never makes construction throw.
                PluginContext.Log.Error(e.Message, e);
            }
        }
        private void InitializeComponents()
        {
            // Runs first, so Serilog calls made by the later steps reach the configured sinks.
            InitializeLogger();
            NewPay.PluginContext.Initialize();
        }
        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-fps")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.14.14")
                .Enrich.WithProperty("ReleaseType", "market")
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = "https://SENTRY_PUBLIC_KEY@sentry.example/0";
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 200;
                    options.Environment = "market";
                    options.Release = "0.14.14";
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    // Information and above are kept as breadcrumbs on events, but only Warning
                    // and above are sent as events, so the startup message is sent as a Warning
                    // event.
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    AddUserId(options);
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }
        private static void AddUserId(SentrySerilogOptions options)
        {
            try
            {
                var userToken = ConfigManager.NewPayConfigLoad().UserToken;
                // Only a Base64 SHA-256 hash of the token is tagged, so one user always gets the
                // same tag without the raw token appearing. A null token or a config load failure
                // is logged and leaves the tag off.
                options.DefaultTags.Add("UserToken", Convert.ToBase64String(
                    SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(userToken))));
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }
        private static void AddIikoTags(SentrySerilogOptions options)
        {
            // Unlike AddUserId, nothing is caught here, so an exception escapes logger setup to
            // the constructor's handler.
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("CompanyName", restaurant.CompanyName);
            options.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // ignored
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each item is disposed inside its own try, so one failing item does not stop the
            // rest.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // ignored
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushing comes last so errors logged by the earlier steps are delivered before the
            // logger closes.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
