/*
 * Registry and entry point for panels. On first use the getter attaches a ViewManager to the
 * Canvas object and initializes it. registerViews binds each panel class to its name constant.
 * showPanel opens a panel by name unless FuncLockUtils reports it locked, in which case the lock
 * tip is shown instead.
 */
using UnityEngine;
using com.xd.uicore;
using com.xd.hun.ui.PanelSecretSelect;
using com.xd.hun.ui.PanelActivity;
using com.xd.hun.ui.PanelPackOrBoxContent;
using com.xd.hun.ui.PanelRuneDetail;
using com.xd.hun.ui.PanelRuneBag;
using com.xd.hun.ui.PanelTalent;
using com.xd.hun.ui.PanelTalentDetail;
using AssemblyCSharp.Scripts.utils;


public class NewViewReg {
	
	/// <summary>
	/// These names serve as the registration keys and as the panelName values taken by showPanel,
	/// the lock check and getPanel.
	/// </summary>
	public const string PanelRuneDetail= "PanelRuneDetail";
	public const string PanelRuneBag= "PanelRuneBag";
	public const string PanelSecretSelect = "PanelSecretSelect";
	public const string PanelActivity = "PanelActivity";
	public const string PanelPackOrBoxContent = "PanelPackOrBoxContent";
	public const string PanelTalent = "PanelTalent";
	public const string PanelTalentDetail = "PanelTalentDetail";
	//必须初始化
	private static NewViewReg _instance=null;
	//必须与启动场景绑定的主UIRoot中挂载视图管理器，否则会报错。
	public static NewViewReg instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NewViewReg();
				// GameObject.Find returns null when no active object is named Canvas, and the
				// AddComponent call then throws.
				GameObject go = GameObject.Find("Canvas");
				ViewManager manager = go.AddComponent<ViewManager>();
				manager.init();
				
			}
			return _instance;
		}
	}

	//必须注册面板
	public void registerViews()
	{
		// This calls ViewManager.instance directly, so running registerViews does not by itself
		// trigger the Canvas setup in the getter.
		ViewManager.instance.registerNames<PanelRuneDetail>(PanelRuneDetail);
        
        ViewManager.instance.registerNames<PanelRuneBag>(PanelRuneBag);
        ViewManager.instance.registerNames<PanelSecretSelect>(PanelSecretSelect);
        ViewManager.instance.registerNames<PanelActivity>(PanelActivity);
        ViewManager.instance.registerNames<PanelPackOrBoxContent>(PanelPackOrBoxContent);
        ViewManager.instance.registerNames<PanelTalent>(PanelTalent);
		ViewManager.instance.registerNames<PanelTalentDetail>(PanelTalentDetail);
    }
	//打开面板
	public void showPanel(string panelName,object data)
	{
		if (FuncLockUtils.instance.isFuncLock(panelName))
		{
			FuncLockUtils.instance.showLockTips(panelName);
		}
		else
		{
			
			ViewManager.instance.showView(panelName, data);
		}
	}
	//获取面板
	public ViewBase getPanel(string panelName)
	{
		
		return ViewManager.instance.getView(panelName);
	}
	
	//显示礼包或宝箱内容
	private PanelPackOrBoxContentData tmpPanelPackOrBoxContentData = new PanelPackOrBoxContentData();
	public void showPackOrBoxContent(string name,string desc)
	{
		tmpPanelPackOrBoxContentData.name = name;
		tmpPanelPackOrBoxContentData.desc = desc;
		showPanel(PanelPackOrBoxContent, tmpPanelPackOrBoxContentData);
	}
    
}
