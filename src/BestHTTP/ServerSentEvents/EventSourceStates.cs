using BestHTTP.SocketIO;

namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// General event for transports, authenticators.
    /// </summary>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    /// <summary>
    /// Generic delegate for errors.
    /// </summary>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    /// <summary>
    /// Called when a reconnect attempt occurs. Should return when we should retry to connect(true)
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);

    /// <summary>
    /// Called when a server sent a new message. The received message is in the message parameter.
    /// </summary>
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Called when a message for a custom event received. The received message is in the message parameter.
    /// </summary>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Called when the EventSource changed it's State.
    /// </summary>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// The values follow lifecycle order, from Initial at zero to Closed. OnStateChangedDelegate
    /// reports each move with the old and new state, and a broken connection waits in Retrying
    /// before the next attempt.
    /// </summary>
    public enum States
    {
        /// <summary>
        /// The EventSource instance is initialized
        /// </summary>
        Initial,
        /// <summary>
        /// The EventSource is connecting to the server.
        /// </summary>
        Connecting,
        /// <summary>
        /// The EventSource is connected to the server.
        /// </summary>
        Open,
        /// <summary>
        /// The connection is broken, waiting for reconnecting.
        /// </summary>
        Retrying,
        /// <summary>
        /// The EventSource's Close function is called, closing the underlying SignalR connection.
        /// </summary>
        Closing,
        /// <summary>
        /// The EventSource is closed. No messages are sent or received.
        /// </summary>
        Closed
    }
}
