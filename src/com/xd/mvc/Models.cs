/*
 * Keeps proxies in a dictionary keyed by getProxyName, calling onRegister after adding and
 * onRemove after removing each one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.xd.mvc{
	public class Models{
		public Models(){
			
		}
		
		private Dictionary<string,IProxy> _proxyDic = new Dictionary<string, IProxy>();
		
		public void registerProxy(IProxy proxy){
			// A name already present throws before anything is added, so onRegister runs once per
			// name.
			if(_proxyDic.ContainsKey(proxy.getProxyName()))
			{
				throw new System.Exception("view " + proxy.getProxyName() + " has been registered");
			}
			_proxyDic.Add(proxy.getProxyName(),proxy);
			proxy.onRegister();
		}
		
		public void removeProxy(IProxy proxy){
			if(proxy == null){
				return;
			}
			removeProxyByName(proxy.getProxyName());
		}
		
		public void removeProxyByName(string proxyName){
			if(_proxyDic.ContainsKey(proxyName) == false){
				return;
			}
			var pro = _proxyDic[proxyName];
			// The entry is removed before onRemove runs, so findProxy no longer returns this proxy
			// inside its own onRemove. Unknown names and a null proxy are ignored.
			_proxyDic.Remove(proxyName);	
			pro.onRemove();
		}
		
		public IProxy findProxy(string proxyName){
			if(_proxyDic.ContainsKey(proxyName)){
				return _proxyDic[proxyName];	
			}
			return null;
		}
	}
}
