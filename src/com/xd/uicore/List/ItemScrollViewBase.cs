/*
 * Base MonoBehaviour for ScrollViewList items. Like the plain list item it forwards events to an
 * assigned dispatcher, but initComponent also receives the ScrollRect, and the item is told the
 * total entry count through setDataLen.
 */
using UnityEngine;
using UnityEngine.UI;
using com.xd.uicore.events;
using com.xd.uicore.List;
namespace com.xd.uicore.List{
	public class ItemScrollViewBase : MonoBehaviour, IEventDispatcher {
		private int _position;
		private int _dataLen;
		private IEventDispatcher _eventDispatcher;
		
		public ItemScrollViewBase() {
			
		}
		
		public virtual void initComponent(ScrollRect scrollRect,ViewBase view){
			
		}
		
		public int position {
			get {
				return _position;
			}
		}
		
		/// <summary>
		/// ScrollViewList numbers items from 1: the template is 1 and clones follow on.
		/// </summary>
		public void setPosition(int value) {
			_position = value;
		}
		
		public int dataLen {
			get {
				return _dataLen;
			}
		}
		
		/// <summary>
		/// Set to the current entry count just before each setData, so an item can tell, for
		/// example, whether it is last (position equals dataLen).
		/// </summary>
		public void setDataLen(int value) {
			_dataLen = value;
		}
		
		public virtual void setData(object data) {

		}
		
		void Start() {

		}

		void Update() {

		}

		#region 实现事件接口
		public IEventDispatcher eventDispatcher {
			set {
				_eventDispatcher = value;
			}
		}
		
		public void addEventListener(string eventName, EventHandler eventHandler) {
			_eventDispatcher.addEventListener(eventName, eventHandler);
		}
		
		public void dispachEvent(string eventName, object data) {
			_eventDispatcher.dispachEvent(eventName, data);
		}
		
		public void removeEventListener(string eventName, EventHandler eventHandler) {
			_eventDispatcher.removeEventListener(eventName, eventHandler);
		}
		
		public void removeAllEventListener() {
			_eventDispatcher.removeAllEventListener();
		}
		#endregion

	}
}
