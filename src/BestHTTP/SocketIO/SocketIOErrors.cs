namespace BestHTTP.SocketIO
{
    /// <summary>
    /// Numbered in declaration order from zero, so UnknownTransport is the default of an unset
    /// error.
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// transport name unknown
        /// </summary>
        UnknownTransport,

        /// <summary>
        /// sid is not connected
        /// </summary>
        UnknownSid,

        /// <summary>
        /// only GET can handshake
        /// </summary>
        BadHandshakeMethod,

        /// <summary>
        /// bad request
        /// </summary>
        BadRequest,

        /// <summary>
        /// internal server error
        /// </summary>
        Internal,

        /// <summary>
        /// A disconnect packet is received
        /// </summary>
        User,

        /// <summary>
        /// Internal client error. Caused mostly by Unity specific errors.
        /// </summary>
        Custom
    }
}
