using BestHTTP.Extensions;
using BestHTTP.SignalR.Authentication;
using BestHTTP.SignalR.Transports;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.JsonEncoders;

using BestHTTP.Cookies;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Called when the connection is successfuly estabilished.
    /// </summary>
    public delegate void OnConnectedDelegate(Connection connection);

    /// <summary>
    /// Called when the connection is closed
    /// </summary>
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// Called when an error occured and the connection is closed.
    /// </summary>
    public delegate void OnErrorDelegate(Connection connection, string error);

    /// <summary>
    /// Called when the connection get non-Hub style messages.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// Called when a request should be extended with custom headers, cookies or parameters.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    /// <summary>
    /// Called when the connection state changed.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// Lets OnPrepareRequestDelegate know which kind of request it is extending.
    /// </summary>
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    /// <summary>
    /// The transports a connection can run on; WebSocket is the zero value.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    /// <summary>
    /// SignalR protocol versions.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        /// <summary>
        /// Stored as a byte with Protocol_2_0 at zero, and each later version has a higher value.
        /// </summary>
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }
}
