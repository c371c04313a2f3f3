// Stand-in for the SuperSocket server's configuration and support types (SuperSocket.SocketBase,
// SuperSocket.Facility, SuperSocket.SocketEngine): only the members the dictation server uses.
namespace SuperSocket.SocketBase
{
    public enum CloseReason
    {
        ServerShutdown,
        ClientClosing,
        ServerClosing,
        SocketError,
        ProtocolError
    }
}

namespace SuperSocket.SocketBase.Config
{
    public class RootConfig
    {
        public bool DisablePerformanceDataCollector { get; set; }
    }

    public class ServerConfig
    {
        public string Name { get; set; }
        public string Ip { get; set; }
        public int Port { get; set; }
        public int MaxConnectionNumber { get; set; }
        public int MaxRequestLength { get; set; }
    }
}

namespace SuperSocket.Facility.PolicyServer
{
    /// <summary>Named only in typeof() so that the real assembly is deployed.</summary>
    public class PolicyServer
    {
    }
}

namespace SuperSocket.SocketEngine.Configuration
{
    /// <summary>Named only in typeof() so that the real assembly is deployed.</summary>
    public class Server
    {
    }
}
