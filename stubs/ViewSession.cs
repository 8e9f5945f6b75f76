// Stand-in for Awesome.Iiko.ViewSession: plugin views are WPF windows in iikoFront, and WPF doesn't run here.
namespace Awesome.Iiko.ViewSession;

public static class ViewSession
{
    public static void Initialize()
    {
    }

    public static void Shutdown()
    {
    }
}
