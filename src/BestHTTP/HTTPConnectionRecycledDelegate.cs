namespace BestHTTP
{
    /// <summary>
    /// Called when a connection instance is recycled.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
