/*
 * Turns children named prefix1, prefix2, ... into a single-choice tab bar and reports the chosen
 * id to one handler. createToggleTab switches every toggle off, subscribes each to onToggleChange
 * and selects defaultId. selectId keeps the chosen toggle on and non-interactable, and all others
 * off and interactable. A toggle event that arrives before any handler is set is remembered in
 * saveId and reported once setTabChangeHandle supplies a handler.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace com.xd.uicore.Tab{
	public class ToggleTab {
		public delegate void TabChangeHandler(int id , Toggle toggle);
		private Dictionary<int,Toggle> toggleDic = new Dictionary<int, Toggle>();
		/// <summary>
		/// 0 means nothing is selected yet, since ids start at 1.
		/// </summary>
		private int curId = 0;
		private TabChangeHandler _tabChangeHandler;
		public ToggleTab(){

		}
		private int saveId;
		/**
		 * prefix toggle的前缀命名，
		 */
		public void createToggleTab(Transform transform,string prefix,int defaultId = 1){

			Transform clone = null;
			Toggle toggle = null;
			
			int maxId = 0;
			
			for(int i = 1;i <= int.MaxValue;i++){
				clone = transform.Find(prefix + i);
				if(null == clone){
					break;
				}
				toggle = clone.gameObject.GetComponent<Toggle>();
				toggleDic.Add(i,toggle);
				toggle.isOn = false;
				maxId = i;
			}
			
			foreach (KeyValuePair<int, Toggle> kvp in toggleDic){
				// Copied into a per-iteration local so each lambda reports its own toggle's id.
				var myId = kvp.Key;
				toggle = kvp.Value;
				toggle.onValueChanged.AddListener(  
					(bool value)=>{  
					this.onToggleChange(myId,value);  
				}  					  
					);
			}

			if(maxId > 0)
			{
				this.selectId(defaultId);
			}
		}
		
		/**
		 * 
		 * Can't invoke onvalueChange listener
		 */
		private void selectId(int id){
			if(curId == id){
				return ;
			}
			curId = id;
			foreach (KeyValuePair<int, Toggle> kvp in toggleDic){
				var tmpId = kvp.Key;
				if(curId == tmpId){
					kvp.Value.isOn = true;
					// A selected toggle cannot be clicked, so the user can only switch tabs by
					// turning another one on.
					kvp.Value.interactable = false;
				}else{
					kvp.Value.isOn = false;
					kvp.Value.interactable = true;
				} 
			}
		}
		
		public void dispose(){
			
		}
		/**
		 * 外部事件通知 回调.
		 * 
		 * 由于MVC回调切换界面时才传入回调函数，不能调用监听事件，于是设置一个变量保存切换界面时改变的Toggle
		 * 在设置切换回调的时候立刻调用，消除该变量。
		 */ 
		public void setTabChangeHandle(TabChangeHandler handler){
			_tabChangeHandler = handler;
			if(_tabChangeHandler != null && saveId > 0){
				selectIdHandle(saveId);
				saveId = 0;
			}
		}
		
		private void onToggleChange(int id,bool value){
			// While no handler exists, any event, including a switch-off, overwrites saveId. Once
			// a handler exists, switch-offs caused by selectId are ignored.
			if(_tabChangeHandler == null){
				saveId = id;
				return ;
			}
			if(value == false){
				return;
			}
			selectIdHandle(id);
		}
		private void selectIdHandle(int id){
			selectId(id);
			_tabChangeHandler(id,toggleDic[id]);
		}
	}
}
