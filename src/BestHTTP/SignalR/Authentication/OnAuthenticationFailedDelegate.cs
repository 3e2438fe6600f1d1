namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// Called when authentication failed.
    /// </summary>
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    /// <summary>
    /// Called when authentication succeded, but some connection has to rebuilt.
    /// </summary>
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
