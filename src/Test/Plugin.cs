/*
 * Caches the host terminal from the host operations in Initialize, which must run before
 * Plugin.Run reads its name; Run and Stop log through Serilog's static logger.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using Serilog;

namespace Test;

/// <summary>
/// Данные iikoFront, с которыми работает плагин.
/// </summary>
public static class PluginContext
{
    public static Terminal Terminal { get; private set; }

    public static void Initialize()
    {
        // Throws NullReferenceException when the host has set no operations.
        Terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
    }
}

/// <summary>
/// Код плагина.
/// </summary>
public static class Plugin
{
    public static void Run(Stack<IDisposable> subscriptions)
    {
        Log.Information("Plugin runs on terminal {TerminalName}", PluginContext.Terminal.Name);
    }

    public static void Stop()
    {
        Log.Information("Plugin stops");
    }
}
