using System;

using BestHTTP.SignalR.Transports;

namespace BestHTTP.SignalR.Messages
{
    /// <summary>
    /// Parse fills the message from decoded data, and Type says which kind it holds.
    /// </summary>
    public interface IServerMessage
    {
        /// <summary>
        /// Server message type.
        /// </summary>
        MessageTypes Type { get; }

        /// <summary>
        /// Parsing the server sent data. Sets every fields it need.
        /// </summary>
        void Parse(object data);
    }

    /// <summary>
    /// Implemented by messages tied to a hub invocation.
    /// </summary>
    public interface IHubMessage
    {
        /// <summary>
        /// For Hub messages, this field is the Id of the message.
        /// Both the client and the server has it's own counter.
        /// </summary>
        ulong InvocationId { get; }
    }
}
