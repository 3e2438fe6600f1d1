/*
 * Creates, caches and toggles views that live as child transforms of this object. Callers first
 * call init to publish the singleton, then registerNames to map each child name to a view type.
 * showView attaches that component on first use and reuses it later, and showScene keeps at most
 * one scene view active by hiding the previous one.
 */
using System;
using UnityEngine;
using System.Collections.Generic ;
using com.xd.mvc ;
using com.xd.uicore.events;

namespace com.xd.uicore{
 
 
 public class ViewManager : MonoBehaviour {
  
  private static ViewManager _instance = null;
  public static ViewManager instance{
   get {
    return _instance;
   }
  }
  
  private ViewBase _curScene;
  
  private Dictionary<Type, ViewBase> _viewInstanceDic = new Dictionary<Type, ViewBase>();
  private Dictionary<string, Type> dic = new Dictionary<string, Type>();
  
  public void init(){
   _instance = this;
  }
  
  public void showScene(string sceneName){
   // Returns early when the requested view is already the current scene, so it is not shown again
   // or reset with null data.
   if (null != instance.getView(sceneName) 
    && _curScene == instance.getView(sceneName)){
    return ;
    
   }
   if (null != _curScene){
    instance.closeView(_curScene);
   }
   _curScene = instance.showView(sceneName, null);
   
  }
  
  
  /** name :  The name of transform*/
  public void registerNames<T>(string name){
   if(dic.ContainsKey(name)){
    throw new System.Exception( name + " has been registed");
   }
   dic.Add(name, typeof(T));
  }
  
  private Type getViewClassByName(string name){
   if (dic.ContainsKey(name)){
    return dic[name];
    
   }
   return null;
  }
  
  public ViewBase getView(string name){
   Type clazz = getViewClassByName(name);
   if (null == clazz){
    return null ;
   }
   // Returns null when the name is not registered or its view has not been shown yet.
   if(!_viewInstanceDic.ContainsKey(clazz)){
    return null;
   }
   return _viewInstanceDic[clazz];
  }
  
  public ViewBase showView(string name, object data){
   Type ViewClassType = getViewClassByName(name);
   return showViewByClass(ViewClassType, name, data);
  }
  
  private ViewBase showViewByClass( Type ViewClassType, string transformName, object data){
   if (null == ViewClassType){
    throw new System.Exception(transformName + " viewClass is null");
   }
   ViewBase view = null ;
   // The cache is keyed by type, so two names registered to the same type share one instance.
   if ( _viewInstanceDic.ContainsKey(ViewClassType) ){
    view = _viewInstanceDic[ViewClassType] ;
   } else {
    // The dispatcher is set before initComponent so that setup code can use events. transform.Find
    // returns null for an unknown child name, which throws here.
    view = transform.Find(transformName).gameObject.AddComponent(ViewClassType)as ViewBase;
    view.eventDispatcher = new EventDispatcher();
    view.initComponent();
    Facade.instance.registerView(view);
    _viewInstanceDic.Add(ViewClassType, view);
   }
   
   view.setData(data);
   view.gameObject.SetActive(true);
   return view;
  }
  
  public void closeView(ViewBase view){
   // This only deactivates the view; the instance stays cached and the next showView reuses it.
   view.gameObject.SetActive(false);
  }
  
  public void closeViewByViewType<T>(){
   Type clazz = typeof(T);
    
   if(!_viewInstanceDic.ContainsKey(clazz)){
    return ;
   }
   ViewBase view = _viewInstanceDic[clazz] ;
   closeView(view);
  }
 }
}
