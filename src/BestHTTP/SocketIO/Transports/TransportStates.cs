namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Represents transport states.
    /// </summary>
    public enum TransportStates
    {
        /// <summary>
        /// Connecting is the zero value; Paused is a separate state from Closed.
        /// </summary>
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
