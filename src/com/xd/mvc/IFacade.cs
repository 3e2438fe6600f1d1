/*
 * Declares the contracts of an MVC facade that registers proxies and views and finds them by name,
 * and of the proxies and views with their register and remove hooks.
 */
namespace com.xd.mvc
{
    public interface IFacade
    {
        void registerProxy(IProxy proxy);
        IProxy findProxy(string proxyName);
        void registerView(IView view);
        IView findView(string viewName);
    }

    public interface IProxy
    {
        string getProxyName();
        void onRegister();
        void onRemove();
    }

    public interface IView
    {
        string getViewName();
        void onRegisted();
        void onRemoved();
    }
}
