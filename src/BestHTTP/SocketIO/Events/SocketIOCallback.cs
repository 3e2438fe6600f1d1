/*
 * Two callback signatures of the same shape, SocketIOCallback and SocketIOAckCallback, each taking
 * a socket, the packet and its arguments.
 */
using BestHTTP.WebSocket;

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
