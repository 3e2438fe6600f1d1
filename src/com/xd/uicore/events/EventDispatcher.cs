/*
 * Keeps a per-name list of handlers. addEventListener stores each handler at most once per name,
 * dispachEvent calls the handlers for a name in the order they were added, and removeEventListener
 * drops one handler. Unknown names are ignored by both dispatch and removal.
 */
using System;
using System.Collections.Generic;
namespace com.xd.uicore.events
{
    using UnityEngine;

    public class EventDispatcher : IEventDispatcher
    {
        public EventDispatcher()
        {

        }
		private Dictionary<string, List<EventHandler>> m_dicEvents = new Dictionary<string, List<EventHandler>>();
		
		public void addEventListener(string eventName, EventHandler eventHandler)
		{
			List<EventHandler> events = null;
			if(m_dicEvents.ContainsKey(eventName))
			{
				events = m_dicEvents[eventName];
			}
			else
			{
				events = new List<EventHandler>();
				m_dicEvents[eventName] = events;
			}
			
			// Delegates compare equal when they wrap the same method on the same target, so adding
			// that pair twice under one name keeps a single entry.
			if(events.Contains(eventHandler))
				return;
			events.Add(eventHandler);
		}
		
		/// <summary>
		/// The list is copied before the loop. A handler that removes a listener during
		/// dispatch does not disturb this pass; one added
		/// during dispatch is not called this time.
		/// </summary>
		public void dispachEvent(string eventName,object data)
		{
			if(m_dicEvents.ContainsKey(eventName) == false) return;
			
			var list = m_dicEvents[eventName];
			
			var nLen = 0;
			
			if (list != null)
            {
                list = new List<EventHandler>(list);
                nLen = list.Count;
            }
			
			for(int i=0; i<nLen; ++i)
			{
				list[i](data);
			}
		}
		
		public void removeEventListener(string eventName, EventHandler eventHandler)
		{
			if (m_dicEvents.ContainsKey(eventName) == false ) return;
			var list = m_dicEvents[eventName];
			if (list.Contains(eventHandler) == false) 
				return;
			
			// The emptied list stays in the dictionary, so later adds reuse it.
			list.Remove(eventHandler);
		}
		
		public void dispose()
		{
			removeAllEventListener();
		}
		
		public void removeAllEventListener()
		{

		}
		
    }
}
