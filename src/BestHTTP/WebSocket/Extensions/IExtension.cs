using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions
{
    //http://tools.ietf.org/html/rfc6455#section-9
    public interface IExtension
    {
        /// <summary>
        /// Called before the handshake request sent to the server at the HTTP Upgrade negotiation. Here the plugin can add it's headers
        /// </summary>
        /// <param name="request">The Upgrade request that will be sent to the server</param>
        void AddNegotiation(HTTPRequest request);

        /// <summary>
        /// Called when the server's answer has been arrived, but before any other processing happens. If the plugin not happy with the
        /// response, but want the WebSocket want to go on, it may return false to indicate that.
        /// </summary>
        /// <param name="resp">The server's response for the Upgrade request</param>
        /// <returns>Should return false to indicate an error during the parsing</returns>
        bool ParseNegotiation(WebSocketResponse resp);

        /// <summary>
        /// Called when a new frame is ready to send out. The plugin can flag bits it use by returning it's value and/or adding header values through the writer instance.
        /// </summary>
        /// <param name="writer">Will contain the frame to send and can be used to write additional header informations</param>
        /// <param name="inFlag">Contains the last flag value, so the plugin can combine it's own value to it</param>
        /// <returns>Should return it's own flag value, can be 0 (no flag)</returns>
        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);

        /// <summary>
        /// Called after the encoder chain, right before the final data sent out. It can encode the frame's data, and the returned byte[] will be sent by the WebSocket.
        /// </summary>
        byte[] Encode(WebSocketFrame writer);

        /// <summary>
        /// Called before the decoder chain, right after the header has been parsed if the header's RSV1/RSV2/RSV3 flags are set.
        /// </summary>
        byte[] Decode(byte header, byte[] data);
    }
}
