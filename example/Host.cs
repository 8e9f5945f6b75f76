#:project ../src/Plugin.csproj
// Does iikoFront's part: sets the host, starts the plugin and stops it after Enter.
using Resto.Front.Api;

PluginContext.Operations = new HostOperations
{
    Terminal = new Terminal { Id = Guid.NewGuid(), Name = Environment.MachineName },
    Restaurant = new Restaurant { Name = args[0], DepartmentCode = args[1] },
};
var plugin = new Plugin.EntryPoint();
Console.ReadLine();
plugin.Dispose();
