using System;

namespace BestHTTP
{
    /// <summary>
    /// Supported types of the protocol.
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// Set explicitly to zero so an unset protocol reads as Unknown; HTTP then follows at one.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Normal HTTP/HTTPS request
        /// </summary>
        HTTP,

        /// <summary>
        /// WebSocket upgraded request
        /// </summary>
        WebSocket,

        /// <summary>
        /// Server-Sent Events upgraded request
        /// </summary>
        ServerSentEvents
    }

    /// <summary>
    /// Callback when the request finishes.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Callback to notify the user about the download's progress. 
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// Callback to notify the user about the upload's progress.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Redirection callback.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
