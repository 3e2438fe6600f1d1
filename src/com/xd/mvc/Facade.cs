/*
 * Lazily builds one shared instance that forwards proxy registration and lookup to a Models
 * registry, and view registration and lookup to a Views registry.
 */
using UnityEngine;

namespace com.xd.mvc{
	public class Facade:IFacade{
		public Facade(){
			
		}
		
		
		
		
		private static Facade _instance = null;
		public static IFacade instance{
			// The first read creates the instance and runs init, so both registries exist before
			// any register or find call reaches them.
			get{
				if(_instance == null){
					_instance = new Facade();
					_instance.init();
				}
				return _instance;
			}
		}
		

		
		
		
		private Views _views;
		private Models _modes;
		
		private void init(){
			_views = new Views();
			_modes = new Models();
		}
		#region proxy
		
		public void registerProxy(IProxy proxy){
			_modes.registerProxy(proxy);
		}
		
		
		public IProxy findProxy(string proxyName){
			return _modes.findProxy(proxyName);	
		}

		#endregion
		#region view
		public void registerView(IView view){
			_views.registerView(view);
		}
		
		public IView findView(string viewName){
			return _views.findView(viewName);
		}
		#endregion

	}
}
