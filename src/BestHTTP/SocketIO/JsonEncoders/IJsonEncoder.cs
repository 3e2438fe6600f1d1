/*
 * Contract for Socket.IO JSON handling: decode text into a list of objects and encode such a list
 * back to text.
 */
using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}
