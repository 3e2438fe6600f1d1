// Stand-in for the BestHTTP plug-in: bare declarations of the types its fragments in src/BestHTTP
// name. The game itself uses none of them.
namespace BestHTTP
{
    public class ConnectionBase { }
}

namespace BestHTTP.Cookies { }

namespace BestHTTP.HTTPProtocol { }

namespace BestHTTP.Connections { }

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }

    public class Message { }
}

namespace BestHTTP.SignalR
{
    public class Connection { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }

    public class MethodCallMessage { }

    public class ResultMessage { }

    public class FailureMessage { }

    public class ProgressMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public class TransportBase { }

    public enum TransportStates { }
}

namespace BestHTTP.SocketIO
{
    public class Socket { }

    public class Packet { }
}

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Empty in this stub; the BestHTTP WebSocket class has the members that open a connection and
    /// send and receive messages.
    /// </summary>
    public class WebSocket { }

    public class WebSocketResponse : HTTPResponse
    {
        public WebSocketResponse() : base(0, null, null) { }
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrame { }

    public class WebSocketFrameReader { }
}
