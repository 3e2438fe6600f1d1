/*
 * Contract for SignalR JSON handling: encode any object to a string, and decode a message into a
 * key-value dictionary.
 */
using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);
    }
}
