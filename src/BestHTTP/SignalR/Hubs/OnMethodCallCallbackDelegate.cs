namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Called on a Hub class when the SignalR Hub is called from the server.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);

    /// <summary>
    /// Gets the whole MethodCallMessage, where OnMethodCallDelegate gets the method name and
    /// arguments instead.
    /// </summary>
    public delegate void OnMethodCallCallbackDelegate(Hub hub, BestHTTP.SignalR.Messages.MethodCallMessage methodCall);

    /// <summary>
    /// Called on a Hub class when the SignalR Hub successfuly called method finished with some data.
    /// </summary>
    public delegate void OnMethodResultDelegate(Hub hub, BestHTTP.SignalR.Messages.ClientMessage originalMessage, BestHTTP.SignalR.Messages.ResultMessage result);

    /// <summary>
    /// Called on a Hub class when the SignalR Hub called method failed.
    /// </summary>
    public delegate void OnMethodFailedDelegate(Hub hub, BestHTTP.SignalR.Messages.ClientMessage originalMessage, BestHTTP.SignalR.Messages.FailureMessage error);

    /// <summary>
    /// Called on a Hub class when the SignalR Hub called method send some progress notification.
    /// </summary>
    public delegate void OnMethodProgressDelegate(Hub hub, BestHTTP.SignalR.Messages.ClientMessage originialMessage, BestHTTP.SignalR.Messages.ProgressMessage progress);
}
