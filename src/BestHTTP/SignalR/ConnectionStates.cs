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
    /// Declared in lifecycle order from Initial at zero. A connection passes through Authenticating
    /// or Reconnecting while its transport is shut down or re-initiated, and OnStateChanged reports
    /// each move.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// Connection is initializing.
        /// </summary>
        Initial,
        /// <summary>
        /// The connection is trying to reset the authentication and shutting down the transport for it.
        /// </summary>
        Authenticating,
        /// <summary>
        /// Starting the connection: negotiating the protocol, trying to connect to the server.
        /// </summary>
        Negotiating,
        /// <summary>
        /// We have received information from the server, now trying other transports then the initial if any.
        /// </summary>
        Connecting,
        /// <summary>
        /// Successfully connected.
        /// </summary>
        Connected,
        /// <summary>
        /// Trying to reconnect to the server, re-initiating the underlying transport.
        /// </summary>
        Reconnecting,
        /// <summary>
        /// Connection closed gracefully or with error.
        /// </summary>
        Closed
    }
}
