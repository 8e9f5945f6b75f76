/*
 * Sets up the plugin when the host loads it and tears it down when the host disposes it. The
 * constructor builds a Serilog logger that writes to Sentry and to the host's sink, tagged with
 * the host terminal and restaurant. It then initializes the view session and starts the plugin
 * code, which receives a shared stack to push its subscriptions onto. Dispose undoes this in
 * reverse order: it stops the plugin, disposes the subscriptions, shuts down the view session and
 * flushes the logger. Each step catches its own errors so that the later steps still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Sentry;
using Serilog;
using Serilog.Events;


namespace Plugin
{
    /// <summary>
    /// Точка входа в плагин.
    /// </summary>
    [PluginLicenseModuleId(ProgramModuleId)]
    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once UnusedType.Global
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Подписки плагина.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Конструктор входа в плагин.
        /// Сдесь создаются обязательные компоненты для работы плагина.
        /// </summary>
        [UsedImplicitly]
        public EntryPoint()
        {
            // The stack is created before the try block, so Dispose can still drain whatever was
            // pushed if startup fails partway.
            subscriptions = new Stack<IDisposable>();
            try
            {
                // The logger is configured first so that any code run afterwards already writes
                // through the configured Serilog logger.
                InitializeComponents();
                ViewSession.Initialize();

                // запуск всего кода плагина
                Test.Plugin.Run(subscriptions);

                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "%plugin_project_name%", "0.1.80",
                    "dev");
            }
            catch (Exception e)
            {
                // Startup errors go to the host's own log, because the Serilog logger may not have
                // been built yet; the exception is swallowed, so the constructor does not throw.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Инициализация компонентов плагина.
        /// </summary>
        private void InitializeComponents()
        {
            InitializeLogger();
            Test.PluginContext.Initialize();
        }

        /// <summary>
        /// Configure Serilog
        /// </summary>
        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "%plugin_project_name%", false)
                .Enrich.WithProperty("SourceName", "plugin", false)
                .Enrich.WithProperty("ReleaseVersion", "0.1.80", false)
                .Enrich.WithProperty("ReleaseType", "dev", false)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Environment.GetEnvironmentVariable("SENTRY_DSN") ?? "";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.1.80";
                    // Information and higher become breadcrumbs, and only Warning and higher are
                    // sent as Sentry events, so the Warning logged at startup reaches Sentry as an
                    // event.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", "%plugin_project_name%");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.1.80");
                    item.DefaultTags.Add("ReleaseType", "dev");
                    // Terminal and restaurant are read from the host once while the logger is
                    // configured, so these tags stay fixed for the logger's lifetime.
                    AddIikoTags(item);
                }).WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item) {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Завершение работы плагина.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // An InvalidComObjectException is ignored silently and any other exception is
                // logged; in both cases shutdown continues.
                Test.Plugin.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Popping releases subscriptions in reverse order of their creation, and each one is
            // guarded so a failing one does not keep the rest alive.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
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

            // Flushing comes last so that errors logged by the earlier steps are still delivered;
            // the final message goes only to the host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }

        // Идентефикатор плагина в csm.
        private const int ProgramModuleId = 21016318;
    }
}
