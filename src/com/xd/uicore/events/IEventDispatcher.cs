/*
 * Declares an event dispatcher keyed by event-name strings, in which each handler receives one
 * object of data.
 */
namespace com.xd.uicore.events
{
    public delegate void EventHandler(object data);

    public interface IEventDispatcher
    {
        void addEventListener(string eventName, EventHandler eventHandler);
        void dispachEvent(string eventName, object data);
        void removeEventListener(string eventName, EventHandler eventHandler);
        void removeAllEventListener();
    }
}
