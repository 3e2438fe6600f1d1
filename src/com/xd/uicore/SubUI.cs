/*
 * Base MonoBehaviour for a sub-window that shares its parent view's event dispatcher. initSubUI
 * must run before any event method, since they call through the dispatcher without a check. show
 * and hide call the overridable hooks and then toggle the GameObject.
 */
using com.xd.uicore.events;
using UnityEngine;


namespace com.xd.uicore{
	public class SubUI : MonoBehaviour, IEventDispatcher{
		
		
		private IEventDispatcher _eventDispatcher;
		public SubUI()
		{
			
		}
		
		public void initSubUI(ViewBase view){
			_eventDispatcher = view.eventDispatcher;
			initComponent(view);
		}
		
		
		public virtual void initComponent(ViewBase view){
		}
		
		public void hide(){
			// The hook runs before deactivation, while the object is still active.
			onHide();
			transform.gameObject.SetActive(false);
		}
		
		public virtual void onHide(){
			
		}
		
		public void show(){
			// The hook runs before activation, so the object is still inactive while onShow
			// executes.
			onShow();
			transform.gameObject.SetActive(true);
		}
		
		public virtual void onShow(){
			
		}
		
		public IEventDispatcher eventDispatcher 
		{
			get{
				return _eventDispatcher;
			}
			set{
				_eventDispatcher = value;
			}
			
		}
		
		public void addEventListener(string eventName, EventHandler eventHandler)
		{
			_eventDispatcher.addEventListener(eventName, eventHandler);
		}
		
		public void dispachEvent(string eventName,object data)
		{
			_eventDispatcher.dispachEvent(eventName,data);
		}
		
		public void removeEventListener(string eventName, EventHandler eventHandler)
		{
			_eventDispatcher.removeEventListener(eventName, eventHandler);
		}
		
		public void removeAllEventListener()
		{
			_eventDispatcher.removeAllEventListener();
		}
	}
}
