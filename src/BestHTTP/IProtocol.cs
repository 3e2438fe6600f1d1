/*
 * Contract for a protocol that reports whether it is closed and handles its pending events.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }
}
