/*
 * Base MonoBehaviour for list items. Subclasses override initComponent, setData and setExtraData,
 * and the four event methods forward to a dispatcher that the owning list assigns before calling
 * initComponent.
 */
using UnityEngine;
using com.xd.uicore.events;

namespace com.xd.uicore.List{
	public class ItemBase : MonoBehaviour,IEventDispatcher{
		public ItemBase(){
			
		}
		public virtual void initComponent(ViewBase view){

		}
		
		public virtual void setData(object data){
		}
		
		public virtual void setExtraData(object data){
		}
		
		private int _position;
		public int position{
			get{
				return _position;
			}
		}
		/// <summary>
		/// FixedList sets this from 1 upward; DynamicList does not call it, so its items keep 0.
		/// </summary>
		public void setPosition(int value){
			_position = value;
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}


		
		private IEventDispatcher _eventDispatcher;
		/// <summary>
		/// Write-only. The event methods call through it without a null check, so it must be set
		/// before any of them runs.
		/// </summary>
		public IEventDispatcher eventDispatcher
		{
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
