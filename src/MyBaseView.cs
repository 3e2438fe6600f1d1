/*
 * Base for panels. It adds to ViewBase the same cached proxy lookup, event bus and ViewManager
 * shortcuts as the list-item and sub-UI bases, plus closeView so a panel can close itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using com.xd.uicore.List;
using com.xd.uicore;
using com.xd.mvc;

//所有面板 基类
public class MyBaseView : ViewBase
{

    /// <summary>
    /// Static, so every panel subclass shares one cache, separate from the caches of the other base
    /// classes. A null lookup result is cached too.
    /// </summary>
    private static Dictionary<Type, IProxy> proxyDic = new Dictionary<Type, IProxy>();
    protected IProxy getProxy(Type ProxyClass)
    {
        if (proxyDic.ContainsKey(ProxyClass))
        {
            return proxyDic[ProxyClass];
        }
        else
        {
            IProxy proxy = Facade.instance.findProxy(ProxyClass.FullName);
            proxyDic.Add(ProxyClass, proxy);  //缓存起来
            return proxy;
        }
    }

    protected void addEventListener(GameEvents eventName, EventsMgr.CommonEvent attachEvent)
    {
        EventsMgr.instance.AttachEvent(eventName, attachEvent);
    }

    protected void dispachEvent(GameEvents eventName, object data)
    {
        EventsMgr.instance.TriggerEvent(eventName, data);
    }
    protected void showScene(string sceneName)
    {
        ViewManager.instance.showScene(sceneName);
    }

    protected void sysTipFunc(string msg)
    {
    }

    protected void showPanel(string name, object data = null)
    {
        viewManagger.showView(name, data);
    }

    protected void closeView()
    {
        // Passes this instance to ViewManager.closeView, so subclasses close themselves without
        // knowing their registered name.
        viewManagger.closeView(this);
    }

    protected ViewManager viewManagger
    {
        get { return ViewManager.instance; }
    }
}
