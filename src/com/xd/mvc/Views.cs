/*
 * Keeps views in a dictionary keyed by getViewName, calling onRegisted after adding and onRemoved
 * after removing each one.
 */
using UnityEngine;
using System.Collections.Generic;


namespace com.xd.mvc{
	public class Views{
		
		public Views(){
			
		}
		
		private Dictionary<string,IView> _viewDic = new Dictionary<string, IView>();
		
		public void registerView(IView view){
			// A duplicate name throws and leaves the existing view registered.
			if(_viewDic.ContainsKey(view.getViewName()))
			{
				throw new System.Exception("view " + view.getViewName() + " has been registered");
			}
			_viewDic.Add(view.getViewName(),view);
			view.onRegisted();
		}
		
		public void removeView(IView view){
			if(view == null){
				return;
			}
			removeViewByName(view.getViewName());
		}
		
		public void removeViewByName(string viewName){
			if(_viewDic.ContainsKey(viewName) == false){
				return;
			}
			var pro = _viewDic[viewName];
			// The entry is taken out of the dictionary before onRemoved, so findView returns null
			// during the callback. A null view or an unknown name does nothing.
			_viewDic.Remove(viewName);	
			pro.onRemoved();
		}
		
		public IView findView(string viewName){
			if(_viewDic.ContainsKey(viewName)){
				return _viewDic[viewName];	
			}
			// Unknown names give null instead of throwing.
			return null;
		}
	}
}
