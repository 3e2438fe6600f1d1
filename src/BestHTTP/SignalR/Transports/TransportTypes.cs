using BestHTTP.SignalR.Transports;

namespace BestHTTP.SignalR.Transports
{
    /// <summary>
    /// Called when a transports state changed.
    /// </summary>
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
