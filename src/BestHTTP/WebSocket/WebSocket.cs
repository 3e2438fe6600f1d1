using System;

using BestHTTP.Connections;
using BestHTTP.Extensions;

using BestHTTP.WebSocket;
using BestHTTP.WebSocket.Frames;
using BestHTTP.WebSocket.Extensions;

#if NETFX_CORE
using Windows.Storage.Streams;
#else
using System.Security.Cryptography;
#endif

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Called when the web socket is succesfully opened.
    /// </summary>
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    /// <summary>
    /// Called when a new message arrived.
    /// </summary>
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    /// <summary>
    /// Called when the WebSocket sent or received a binary message.
    /// </summary>
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    /// <summary>
    /// Called when the web socket closed.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    /// <summary>
    /// Called when an error occured.
    /// </summary>
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    /// <summary>
    /// Simpler error callback.
    /// </summary>
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    /// <summary>
    /// Called when an incomplete frame is received.
    /// </summary>
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, WebSocketFrameReader frame);
}
