/*
 * Creates, shows and hides the game's UI screens and panels under one root transform, and queues
 * on-screen tip messages. init must run first: it attaches scripts to the loading, create-role,
 * main and boss-result children, and registers a map from type to child name for the generic
 * panels. showPanel creates the generic panels lazily and caches one per type. Each other panel
 * has its own field and show method, which adds the component and calls initComponent on first
 * use, then reuses it. showColorTips queues tips; Start begins a timer that shows one per tick,
 * and onTipTimer reschedules it.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine;
using System;
using UnityEngine.UI; 

namespace old
{
    public class ViewManager : MonoBehaviour
    {
        /// <summary>
        /// Set only by init. The screen-switch methods dereference these fields, so calling them
        /// before init throws.
        /// </summary>
        UILoading uiLoading; 
        UICreateRole uiCreateRole;

        //主UI
        UIMain uiMain;

        /// <summary>
        /// Created eagerly in init and shared by the boss and arena result methods.
        /// </summary>
        PanelBossResult panelBossResult;

        /// <summary>
        /// Each of these stays null until its show method first runs; that method adds the
        /// component to the child found by name and keeps it for reuse.
        /// </summary>
        PanelRole panelRole;
        PanelGoodBox panelGoodBox;
        PanelGoodBuff panelGoodBuff;
        PanelGoodPack panelGoodPack;
        PanelGoodUpgradeStone panelGoodUpgradeStone;
        PanelGoodGemstone panelGoodGemstone;
        PanelGoodCompose panelGoodCompose;
        PanelGoodStrongStone panelGoodStrongStone;
        PanelGoodIdentifyScroll panelGoodIdentifyScroll;
        PanelArmorIdentify panelArmorIdentify;
        PanelHeroAttri panelHeroAttri;
        PanelArmorAttri panelArmorAttri;
        PanelForged panelForged;
        PanelHeroSkill panelHeroSkill;
        PanelShop panelShop;
        PanelPet panelPet;
        PanelSetting panelSetting;
        PanelVip panelVip;
        PanelSell panelSell;
        PanelHangUpReward panelHangUpReward;
        PanelUnlockBag panelUnlockBag;
        PanelAlert panelAlert;

        GameManager gameManager;

        /// <summary>
        /// Holds the instances created by showPanel; a type appears here only after it has been
        /// shown once.
        /// </summary>
        Dictionary<Type, PanelBase> panelInstanceDic = new Dictionary<Type, PanelBase>();

        public void init( GameManager gameManager )
        {
            this.gameManager = gameManager;
            // transform.Find returns null for a missing child, and the .gameObject access then
            // throws, so these literal names must match the hierarchy under this object.
            uiLoading = transform.Find("UILoading").gameObject.AddComponent<UILoading>();

            uiCreateRole = transform.Find("UICreateRole").gameObject.AddComponent<UICreateRole>();

            uiMain = transform.Find("UIMain").gameObject.AddComponent<UIMain>();

            panelBossResult = transform.Find("PanelBossResult").gameObject.AddComponent<PanelBossResult>();
            // Initialized here because showBossBattleResult and showArenaBattleResult use the
            // panel without a lazy null check.
            panelBossResult.initComponent();

            // Only records each type and its child name; no component is added until showPanel is
            // called for that type.
            registerPanel<PanelShopArmor>("PanelShopArmor");
            registerPanel<PanelShopGood>("PanelShopGood");
            registerPanel<PanelCDKey>("PanelCDKey");
            registerPanel<PanelAbout>("PanelAbout");
            registerPanel<PanelSecret>("PanelSecret");
            registerPanel<PanelUnityAds>("PanelUnityAds");
            registerPanel<PanelShare>("PanelShare");
            registerPanel<PanelSign>("PanelSign");
            registerPanel<PanelTip>("PanelTip");
            registerPanel<PanelSignHelp>("PanelSignHelp");
            registerPanel<PanelRewards>("PanelRewards");
            registerPanel<PanelRegister>("PanelRegister");
            registerPanel<PanelDownloadDocument>("PanelDownloadDocument");
            registerPanel<PanelHelp>("PanelHelp");
            registerPanel<PanelNotice>("PanelNotice");
            registerPanel<PanelArenaReward>("PanelArenaReward");
            registerPanel<PanelArenaRank>("PanelArenaRank");
            registerPanel<PanelArenaPlayerSpace.PanelArenaPlayer>("PanelArenaPlayer");
            registerPanel<PanelArenaBattleLogSpace.PanelArenaBattleLog>("PanelArenaBattleLog");
        }

        public UIMain gameMainUI
        {
            get
            {
                return uiMain;
            }
        }

        /// <summary>
        /// Filled by registerPanel during init; showPanel looks up here any type not yet created.
        /// </summary>
        Dictionary<Type, string> panelNameDic = new Dictionary<Type, string>();

        /// <summary>
        /// Registering the same type twice logs an error and keeps the first name.
        /// </summary>
        void registerPanel<T>(string transformName)
        {
            Type clsType = typeof(T);

            if (panelNameDic.ContainsKey(clsType))
            {
                Debug.LogError("" + transformName + "已存在");
                return;
            }
            panelNameDic.Add(clsType, transformName);
        }

        /// <summary>
        /// On the first call for a type, the child named at registration gets a new component of
        /// that type, initComponent runs once, and the panel is cached; later calls reuse it. Every
        /// call then passes data, null included, to setData and activates the object. A type that
        /// was never registered throws KeyNotFoundException from the name lookup.
        /// </summary>
        public void showPanel<T>(object data = null)
        {
            Type clsType = typeof(T);

            PanelBase panel = null;

            if (panelInstanceDic.ContainsKey(clsType))
            {
                panel = panelInstanceDic[clsType];
            }
            else
            {
                string transformName = panelNameDic[clsType];

                // AddComponent(Type) returns a Component, and the as cast gives null if the type
                // does not derive from PanelBase.
                panel = transform.Find(transformName).gameObject.AddComponent(clsType) as PanelBase;
                panel.initComponent();

                panelInstanceDic.Add(clsType, panel);
            }

            panel.setData(data);

            panel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns null until showPanel has created that type; this method never creates the panel
        /// itself.
        /// </summary>
        public PanelBase getPanel<T>()
        {
            Type clsType = typeof(T);

            if (!panelInstanceDic.ContainsKey(clsType))
            {
                return null;
            }
            PanelBase panel = panelInstanceDic[clsType];

            return panel;
        }

        /// <summary>
        /// Hides the panel without destroying it, so the instance stays cached for the next
        /// showPanel; does nothing for a type never shown.
        /// </summary>
        public void closePanel<T>()
        {
            Type clsType = typeof(T);

            if (!panelInstanceDic.ContainsKey(clsType))
            {
                return;
            }

            PanelBase panel = panelInstanceDic[clsType];

            panel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every call uses the same alert instance, and showMsg receives the new message, handlers
        /// and param each time before the panel is activated.
        /// </summary>
        public void showAlert(string msg, PanelAlert.SureHandler sureHandler, PanelAlert.CancelHandler cancelHandler = null, object param = null)
        {
            if (null == panelAlert)
            {
                panelAlert = transform.Find("PanelAlert").gameObject.AddComponent<PanelAlert>();
                panelAlert.initComponent();
            }
            panelAlert.showMsg(msg, sureHandler, cancelHandler, param);

            panelAlert.gameObject.SetActive(true);
        }

        public void showUnlockBag(string title, string content, PanelUnlockBag.OnSureHandle handle)
        {
            if (null == panelUnlockBag)
            {
                panelUnlockBag = transform.Find("PanelUnlockBag").gameObject.AddComponent<PanelUnlockBag>();
                panelUnlockBag.initComponent();
            }
            panelUnlockBag.setData(title, content, handle);

            panelUnlockBag.gameObject.SetActive(true);
        }

        public void showSetting()
        {
            if (null == panelSetting)
            {
                panelSetting = transform.Find("PanelSetting").gameObject.AddComponent<PanelSetting>();
                panelSetting.initComponent();
            }
            panelSetting.gameObject.SetActive(true);
        }

        public void showHelpPanel(string title, string desc)
        {
            // showPanel must run first so the panel exists and is cached; getPanel then returns
            // it, and the help text is set after activation.
            this.showPanel<PanelSignHelp>(null);
            PanelSignHelp panel = this.getPanel<PanelSignHelp>() as PanelSignHelp;
            panel.setHelpInfo(title, desc);
        }

        public void showArmorSell()
        {
            if (null == panelSell)
            {
                panelSell = transform.Find("PanelSell").gameObject.AddComponent<PanelSell>();
                panelSell.initComponent();
            }
            panelSell.gameObject.SetActive(true);
        }

        public void showHangUpReward(long durationTime, long exp, int gold, long addedExp, int addedGold, string otherRewards)
        {
            if (null == panelHangUpReward)
            {
                panelHangUpReward = transform.Find("PanelHangUpReward").gameObject.AddComponent<PanelHangUpReward>();
                panelHangUpReward.initComponent();
            }
            panelHangUpReward.gameObject.SetActive(true);
            panelHangUpReward.setDesc(durationTime, exp, gold, addedExp, addedGold, otherRewards);
        }

        public void showVip()
        {
            if (null == panelVip)
            {
                panelVip = transform.Find("PanelVip").gameObject.AddComponent<PanelVip>();
                panelVip.initComponent();
            }
            panelVip.gameObject.SetActive(true);
            panelVip.onShow();
        }

        public void showHeroSkill()
        {
            if (null == panelHeroSkill)
            {
                panelHeroSkill = transform.Find("PanelSkill").gameObject.AddComponent<PanelHeroSkill>();
                panelHeroSkill.initComponent();
            }
            panelHeroSkill.gameObject.SetActive(true);
        }

        /// <summary>
        /// The tab index, 0 by default, is applied through showTab before the panel is activated.
        /// </summary>
        public void showShop( int tab = 0 )
        {
            if (null == panelShop)
            {
                panelShop = transform.Find("PanelShop").gameObject.AddComponent<PanelShop>();
                panelShop.initComponent();
            }
            panelShop.showTab( tab );
            panelShop.gameObject.SetActive(true);
        }

        public void showArmorForged()
        {
            if (null == panelForged)
            {
                panelForged = transform.Find("PanelForged").gameObject.AddComponent<PanelForged>();
                panelForged.initComponent();
            }
            panelForged.gameObject.SetActive(true);
        }

        /// <summary>
        /// Grade 0 routes to the identify panel and any other grade to the attribute panel; hero is
        /// passed on only in the attribute case.
        /// </summary>
        public void showArmor(UserModel.SysArmor armor, UserModel.SysHero hero)
        {
            if (armor.grade == 0)
            {
                showArmorArmorIdentify( armor );
            }
            else
            {
                showArmorAttri( armor, hero );
            }
        }

        void showArmorAttri(UserModel.SysArmor armor, UserModel.SysHero hero)
        {
            if (null == panelArmorAttri)
            {
                panelArmorAttri = transform.Find("PanelArmorAttri").gameObject.AddComponent<PanelArmorAttri>();
                panelArmorAttri.initComponent();
            }
            panelArmorAttri.gameObject.SetActive(true);
            panelArmorAttri.setArmor(armor, hero);
        }

        void showArmorArmorIdentify(UserModel.SysArmor armor)
        {
            if (null == panelArmorIdentify)
            {
                panelArmorIdentify = transform.Find("PanelArmorIdentify").gameObject.AddComponent<PanelArmorIdentify>();
                panelArmorIdentify.initComponent();
            }
            panelArmorIdentify.gameObject.SetActive(true);
            panelArmorIdentify.setArmor(armor);
        }

        public void showHeroAttri(UserModel.SysHero hero)
        {
            if (null == panelHeroAttri)
            {
                panelHeroAttri = transform.Find("PanelHeroAttri").gameObject.AddComponent<PanelHeroAttri>();
                panelHeroAttri.initComponent();
            }
            panelHeroAttri.gameObject.SetActive(true);
            panelHeroAttri.setHero(hero);
        }

        /// <summary>
        /// Uses the same panel instance as showHeroAttri, switching it to rune attributes through
        /// setRuneAttri.
        /// </summary>
        public void showRuneAttri()
        {
            if (null == panelHeroAttri)
            {
                panelHeroAttri = transform.Find("PanelHeroAttri").gameObject.AddComponent<PanelHeroAttri>();
                panelHeroAttri.initComponent();
            }
            panelHeroAttri.gameObject.SetActive(true);
            panelHeroAttri.setRuneAttri();
        }

        public void showGoodBox(UserModel.SysGood item)
        {
            if (null == panelGoodBox)
            {
                panelGoodBox = transform.Find("PanelGoodBox").gameObject.AddComponent<PanelGoodBox>();
                panelGoodBox.initComponent();
            }

            panelGoodBox.gameObject.SetActive(true);

            panelGoodBox.setGood(item);
        }

        public void showGoodBuff(UserModel.SysPackItem item)
        {
            if (null == panelGoodBuff)
            {
                panelGoodBuff = transform.Find("PanelGoodBuff").gameObject.AddComponent<PanelGoodBuff>();
                panelGoodBuff.initComponent();
            }
            panelGoodBuff.gameObject.SetActive(true);
            panelGoodBuff.setGood(item);
        }

        public void showGoodPack(UserModel.SysGood item)
        {
            if (null == panelGoodPack)
            {
                panelGoodPack = transform.Find("PanelGoodPack").gameObject.AddComponent<PanelGoodPack>();
                panelGoodPack.initComponent();
            }
            panelGoodPack.gameObject.SetActive(true);
            panelGoodPack.setGood(item);
        }

        public void showGoodUpgradeStone(UserModel.SysGood item)
        {
            if (null == panelGoodUpgradeStone)
            {
                panelGoodUpgradeStone = transform.Find("PanelGoodUpgradeStone").gameObject.AddComponent<PanelGoodUpgradeStone>();
                panelGoodUpgradeStone.initComponent();
            }
            panelGoodUpgradeStone.gameObject.SetActive(true);
            panelGoodUpgradeStone.setGood(item);
        }

        public void showGoodStrongStone(UserModel.SysGood item)
        {
            if (null == panelGoodStrongStone)
            {
                panelGoodStrongStone = transform.Find("PanelGoodStrongStone").gameObject.AddComponent<PanelGoodStrongStone>();
                panelGoodStrongStone.initComponent();
            }
            panelGoodStrongStone.gameObject.SetActive(true);
            panelGoodStrongStone.setGood(item);
        }

        public void showGoodGemstone(UserModel.SysGood item)
        {
            if (null == panelGoodGemstone)
            {
                panelGoodGemstone = transform.Find("PanelGoodGemstone").gameObject.AddComponent<PanelGoodGemstone>();
                panelGoodGemstone.initComponent();
            }
            panelGoodGemstone.gameObject.SetActive(true);
            panelGoodGemstone.setGood(item);
        }

        public void showGoodIdentifyScroll(UserModel.SysGood item)
        {
            if (null == panelGoodIdentifyScroll)
            {
                panelGoodIdentifyScroll = transform.Find("PanelGoodIdentifyScroll").gameObject.AddComponent<PanelGoodIdentifyScroll>();
                panelGoodIdentifyScroll.initComponent();
            }
            panelGoodIdentifyScroll.gameObject.SetActive(true);
            panelGoodIdentifyScroll.setGood(item);
        }

        public void showGoodCompose(UserModel.SysGood item)
        {
            if (null == panelGoodCompose)
            {
                panelGoodCompose = transform.Find("PanelGoodCompose").gameObject.AddComponent<PanelGoodCompose>();
                panelGoodCompose.initComponent();
            }
            panelGoodCompose.gameObject.SetActive(true);
            panelGoodCompose.setGood(item);
        }

        public void startGame()
        {
            showLoadingUI();
        }          

        public void showTips(string msg)
        {
            showColorTips(msg, Color.green);
        } 

        public void showGoodUseTip(string msg)
        {
            showColorTips(msg, Color.red);
        }

        public void showWarning(string msg)
        {
            showColorTips(msg, Color.red);
        }

        /// <summary>
        /// Only appends to the queue; the tip appears on a later onTipTimer tick, so several calls
        /// in one frame show one tip every 0.2 s.
        /// </summary>
        public void showColorTips(string msg, Color color)
        {
            TipsSettingData data = new TipsSettingData();
            data.msg = msg;
            data.color = color;
            _newTipList.Add( data );
        }

        /// <summary>
        /// Seconds between queue checks. At most one tip spawns per tick, so at most five per
        /// second.
        /// </summary>
        const float TIP_DURATION = 0.2f;

        List<TipsSettingData> _newTipList = new List<TipsSettingData>();

        List<MoneyUseData> _moneyUseList = new List<MoneyUseData>();

        /// <summary>
        /// Forwards nothing unless the config flag needPostMoneyLog is on; when it is, each call
        /// starts its own request coroutine.
        /// </summary>
        public void addMoneyUseData( int useType, int useNum )
        {
            if( GameManager.instance.cfgManager.needPostMoneyLog )
            {
                StartCoroutine(logMoneyUse(useType, useNum));
            }
        }
        
        IEnumerator logMoneyUse(int type, int num)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
        
            sb.Append(Main.API_URL + "upload_money.php");
            sb.Append("?user_id=" + GameManager.instance.userModel.userId);
            sb.Append("&user_name=" + WWW.EscapeURL(GameManager.instance.userModel.name));
            sb.Append("&use_type=" + type);
            sb.Append("&use_num=" + num);
        
            // The signature is an MD5 of userId, the escaped name, type, num and
            // UILoading.KEY_SERV_DATA joined with no separators. It covers the same values the
            // query carries, with the name escaped the same way in both.
            string sign = StringUtils.Md5( GameManager.instance.userModel.userId + WWW.EscapeURL(GameManager.instance.userModel.name) + type + num + UILoading.KEY_SERV_DATA );
            sb.Append("&sign=" + sign);
            
            WWW www = new WWW(sb.ToString());
            // Waits for the request to finish; neither the response nor any error is read.
            yield return www;
        }

        public void Start()
        {
            // Invoke finds the method by its string name, so renaming onTipTimer stops the tip
            // queue without a compile error.
            Invoke("onTipTimer", TIP_DURATION);
        }

        void onTipTimer()
        {
            // Takes the oldest queued tip first, so tips appear in the order they were queued.
            if( _newTipList.Count > 0 )
            {
                TipsSettingData data = _newTipList[0];
                _newTipList.RemoveAt(0);
                GameObject tipsGo = GameObject.Instantiate( Main.instance.tipsPrefab );
                TipsLogic tipsLogic = tipsGo.AddComponent<TipsLogic>();
                tipsLogic.setColorMsg(data.msg, data.color);
                // Parented under this manager's transform, then placed at its local origin at unit
                // scale.
                tipsGo.transform.SetParent( transform );
                tipsGo.transform.localPosition = Vector3.zero; 
                tipsGo.transform.localScale = Vector3.one;
            }
            // Reschedules itself on every tick whether or not the queue was empty, so the timer
            // keeps running once Start has begun it.
            Invoke("onTipTimer", TIP_DURATION);
        }

        public void showRole()
        {
            if (null == panelRole)
            {
                panelRole = transform.Find("PanelRole").gameObject.AddComponent<PanelRole>();
                panelRole.initComponent();
            }
            panelRole.gameObject.SetActive(true);
        }

        public void showPet()
        {
            if (null == panelPet)
            {
                panelPet = transform.Find("PanelPet").gameObject.AddComponent<PanelPet>();
                panelPet.initComponent();
            }
            panelPet.gameObject.SetActive(true);
        }

        public void showLoadingUI()
        {
            // uiLoading is set by init, so startGame and this method need init to have run.
            uiLoading.gameObject.SetActive( true );
        }

        //显示副本战斗结果
        public void showBossBattleResult( bool isWin, long exp, int gold, long addedExp, int addedGold, string dropItems )
        {
            // panelBossResult comes from init, so results can only be shown after init.
            panelBossResult.setResult(isWin, exp, gold, addedExp, addedGold, dropItems);
            panelBossResult.gameObject.SetActive(true);
        }


        //显示竞技场战斗结果
        public void showArenaBattleResult( bool isWin, int money, string defenderId )
        {
            // Same panel as the boss result, filled through setAreanResult with the arena outcome.
            panelBossResult.setAreanResult(isWin, money, defenderId);
            panelBossResult.gameObject.SetActive(true);
        }

        public void showCreateRoleUI()
        {
            // Shows character creation and hides the loading screen; the main UI is left as it is.
            uiCreateRole.gameObject.SetActive( true );
            uiLoading.gameObject.SetActive( false );
        }

        /// <summary>
        /// Switches to the main screen, hiding the other two, and calls realStart only after the
        /// main UI is active.
        /// </summary>
        public void showMainUI()
        {
            uiMain.gameObject.SetActive( true );
            uiCreateRole.gameObject.SetActive( false );
            uiLoading.gameObject.SetActive( false );

            uiMain.realStart();
        }

        /// <summary>
        /// Reverses showMainUI: the loading screen comes back on, and realStop runs after the main
        /// UI is deactivated.
        /// </summary>
        public void quitToLoginUI()
        {
            uiMain.gameObject.SetActive(false);
            uiCreateRole.gameObject.SetActive(false);
            uiLoading.gameObject.SetActive(true);

            uiMain.realStop();
        }
    }
}
