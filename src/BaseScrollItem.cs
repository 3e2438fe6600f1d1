/*
 * Base for scroll-list items that gives subclasses shortcuts to the Facade proxy registry, the
 * EventsMgr event bus and the ViewManager singleton. Proxy lookups go through a static cache, so
 * each proxy type is looked up in the Facade once per class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using com.xd.uicore.List;
using com.xd.uicore;
using com.xd.mvc;

//所有列表Item 基类
public class BaseScrollItem : ItemScrollViewBase {

    /// <summary>
    /// This cache is shared by every item of every subclass. It is keyed by the proxy Type, and
    /// that Type's FullName is the name passed to findProxy.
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
            // Whatever findProxy returns is cached, null included, so a miss is never retried.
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
