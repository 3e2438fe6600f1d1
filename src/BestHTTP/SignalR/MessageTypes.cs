using System;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Possible types of the messages sent by the server.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// IServerMessage.Type gives one of these for each parsed server message.
        /// </summary>
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }
}
