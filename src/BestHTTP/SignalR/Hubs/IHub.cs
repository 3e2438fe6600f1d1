using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Connection drives the hub: it routes server calls and messages here, uses HasSentMessageId
    /// to match replies, and sends through Call once ready.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// Parent Connection instance.
        /// </summary>
        Connection Connection { get; set; }

        /// <summary>
        /// Called by the Connection when the a call come from the server.
        /// </summary>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// Called by the Connection the a complete message is received from the server.
        /// </summary>
        void OnMessage(IServerMessage msg);

        /// <summary>
        /// Called by connection to ask the hub if it sent a message with a specified id.
        /// </summary>
        bool HasSentMessageId(ulong id);

        /// <summary>
        /// Called by connectionwhen it ready to send a message, e.g. the protocol initialized and the hub added to the connection.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Called by connection to close the hub and remove it from it's Hub list.
        /// </summary>
        void Close();
    }
}
