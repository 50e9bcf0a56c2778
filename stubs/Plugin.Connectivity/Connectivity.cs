// Stand-in for the Plugin.Connectivity library: answers whether the device is online. A run or a
// test sets the answer (default: online, so the app syncs from the configured, possibly local, server).
namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; set; } = new SettableConnectivity();
    }

    public sealed class SettableConnectivity : IConnectivity
    {
        public bool IsConnected { get; set; } = true;
    }
}
