/*
 * Base MonoBehaviour for views. Subclasses override setData, initComponent and getViewName, and
 * reach the shared Facade through the facade property. Its event methods forward to an injected
 * dispatcher, which ViewManager assigns when it creates the view.
 */
using UnityEngine;
using com.xd.mvc;
using com.xd.uicore.events;

namespace com.xd.uicore
{
 public class ViewBase: MonoBehaviour, IView, IEventDispatcher{
  
  private IEventDispatcher _eventDispatcher;
  
  public virtual void setData(System.Object data){
  
  }
  
  public virtual void initComponent(){
  
  }
  protected IFacade facade{
   get{
    return Facade.instance;
   }
  }
  
  public virtual string getViewName(){
   return null;
  }
  
  /* IView*/
  public IEventDispatcher eventDispatcher{
   get{
     return _eventDispatcher ; 
    }
    set{
     _eventDispatcher = value;
    }
  }
  
  public void onRegisted(){
  
  }
  public void onRemoved(){
  
  }
  /// <summary>
  /// Every event call needs eventDispatcher to be assigned first; until then these methods throw a
  /// NullReferenceException.
  /// </summary>
  public void addEventListener(string eventName, EventHandler eventHandler){
   eventDispatcher.addEventListener(eventName, eventHandler);
  }
  public void dispachEvent(string eventName, System.Object data){
   eventDispatcher.dispachEvent(eventName, data);
  }
  public void removeEventListener(string eventName, EventHandler eventHandler){
   eventDispatcher.removeEventListener(eventName, eventHandler);
  }
  public void removeAllEventListener(){
   eventDispatcher.removeAllEventListener();
  }
 }
}
