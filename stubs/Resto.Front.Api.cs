// Stand-in for iikoFront's plugin API: the example or a test does iikoFront's part.
using System;
using System.IO;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static PluginLog Log { get; set; } = new PluginLog(Console.Out);
        public static HostOperations Operations { get; set; }
    }

    public sealed class PluginLog(TextWriter writer)
    {
        public void Info(string message) => writer.WriteLine("INFO " + message);
        public void Warn(string message) => writer.WriteLine("WARN " + message);
        public void Error(string message, Exception exception) => writer.WriteLine($"ERROR {message} {exception?.GetType()}");
    }

    public sealed class HostOperations
    {
        public Terminal Terminal { get; set; }
        public Restaurant Restaurant { get; set; }
        public Terminal GetHostTerminal() => Terminal;
        public Restaurant GetHostRestaurant() => Restaurant;
    }

    public sealed class Terminal
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public sealed class Restaurant
    {
        public string Name { get; set; }
        public string DepartmentCode { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Attributes.JetBrains
{
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
