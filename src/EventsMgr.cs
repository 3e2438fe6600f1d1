using System.Collections.Generic;

/// <summary>
/// The game's global event bus, keyed by GameEvents. A handler already attached to an event is not
/// attached again; handlers run in the order they were attached.
/// </summary>
public class EventsMgr
{
	public delegate void CommonEvent(object param);

	private static EventsMgr _instance = new EventsMgr();

	public static EventsMgr instance
	{
		get { return _instance; }
	}

	private Dictionary<GameEvents, List<CommonEvent>> m_dicEvents = new Dictionary<GameEvents, List<CommonEvent>>();

	public void AttachEvent(GameEvents evt, CommonEvent handler)
	{
		List<CommonEvent> events = null;
		if (!m_dicEvents.TryGetValue(evt, out events))
		{
			events = new List<CommonEvent>();
			m_dicEvents[evt] = events;
		}
		if (!events.Contains(handler))
		{
			events.Add(handler);
		}
	}

	public void DetachEvent(GameEvents evt, CommonEvent handler)
	{
		List<CommonEvent> events = null;
		if (m_dicEvents.TryGetValue(evt, out events))
		{
			events.Remove(handler);
		}
	}

	/// <summary>
	/// Handlers attached or detached while the event runs take effect from the next trigger.
	/// </summary>
	public void TriggerEvent(GameEvents evt, object param = null)
	{
		List<CommonEvent> events = null;
		if (!m_dicEvents.TryGetValue(evt, out events))
		{
			return;
		}
		foreach (CommonEvent handler in events.ToArray())
		{
			handler(param);
		}
	}
}
