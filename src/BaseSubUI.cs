/*
 * Base for sub-UI components with the same helpers as the list-item and panel bases: cached proxy
 * lookup, attaching and triggering events, and opening scenes or views through
 * ViewManager.instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using com.xd.uicore.List;
using com.xd.uicore;
using com.xd.mvc;

//所有子UI 基类
public class BaseSubUI : SubUI
{

    /// <summary>
    /// This cache is separate from the ones in the other base classes. Because it is static, all
    /// BaseSubUI subclasses share it.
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
            // A null from findProxy is stored as well and is returned on later calls.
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

    protected void showPanel(string name, object data = null)
    {
        viewManagger.showView(name, data);
    }

    protected ViewManager viewManagger
    {
        get { return ViewManager.instance; }
    }
}
