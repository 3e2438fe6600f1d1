/*
 * Base for panels shown through the view manager. Subclasses override initComponent and setData,
 * both no-ops here, and use protected shortcuts to the models, the config manager and view-manager
 * calls on GameManager.instance.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PanelBase : MonoBehaviour
{
	// Use this for initialization
	void Start()
    {

    }
	
	// Update is called once per frame
	void Update()
    {
    }


    public virtual void setData(object data)
    {
    }

    public virtual void initComponent()
    {
    }

    

    //------------------------  Model  ----------------------------------
    protected ArenaModel arenaModel
    {
        // Each accessor reads GameManager.instance on every call, so it returns whatever model the
        // manager holds at that moment; nothing is cached in the panel.
        get
        {
            return GameManager.instance.arenaModel;
        }
    }

    protected UserModel userModel
    {
        get
        {
            return GameManager.instance.userModel;
        }
    }

    protected SecretModel secretModel
    {
        get
        {
            return GameManager.instance.secretModel;
        }
    }

    protected SignModel signModel
    {
        get
        {
            return GameManager.instance.signModel;
        }
    }

    protected CfgManager cfgManager
    {
        get
        {
            return GameManager.instance.cfgManager;
        }
    }

    protected RuneModel runeMode
    {
        get
        {
            return GameManager.instance.runeModel;
        }
    }
    // ------------------------  Controller  --------------------------------

    protected void showTips(string tips)
    {
        GameManager.instance.viewManager.showTips(tips);
    }

    /// <summary>
    /// showPanel and getPanel pass the type parameter through to the view manager, which does the
    /// lookup.
    /// </summary>
    protected void showPanel<T>(object data)
    {
        GameManager.instance.viewManager.showPanel<T>(data);
    }

    protected PanelBase getPanel<T>()
    {
        return GameManager.instance.viewManager.getPanel<T>();
    }
}
