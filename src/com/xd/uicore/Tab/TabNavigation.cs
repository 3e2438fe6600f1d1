/*
 * Pairs ToggleTab toggles with sub-windows registered under the same integer id, showing only the
 * sub-window of the selected toggle. Every sub-window must be registered before createNavigation,
 * and each is hidden as it is registered.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace com.xd.uicore.Tab{
	public class TabNavigation {
		public TabNavigation(){
			
		}
		
		
		private ToggleTab _toggleTab;
		private SubUI _curSubUI;

		private Dictionary<int,SubUI> _subUIDic = new Dictionary<int, SubUI>();
		/**
		 * Tab主界面
		 */
		public void createNavigation(Transform transform,string prefix){
			if(_subUIDic.Count == 0){
				throw new System.Exception("need register subUI first");
			}
			_toggleTab = new ToggleTab();
			_toggleTab.createToggleTab(transform,prefix);
			// Setting the handler right after creation delivers the default selection remembered
			// inside createToggleTab, so sub-window 1 is shown at once.
			_toggleTab.setTabChangeHandle(onTablChange);
		}
		
		public void registerSubUI(int id,SubUI subUI){
			if(_subUIDic.ContainsKey(id)){
				throw new System.Exception("id:"+id + " has been register");
			}
			
			_subUIDic.Add(id,subUI);
			
			subUI.hide();
		}
		private void onTablChange(int id,Toggle toggle){
			if(null != _curSubUI){
				_curSubUI.hide();
			}
			// A toggle id with no registered sub-window throws KeyNotFoundException here.
			_curSubUI = _subUIDic[id];
			_curSubUI.show();
		}
	}
}
/**
 * Tab
 * 实际运用时仅仅场景中包含 3个组件：
 * 1,Background,背景
 * 2,TabToggle,选择Tab
 * 3,SubUI，二级界面window
 * 
 */
