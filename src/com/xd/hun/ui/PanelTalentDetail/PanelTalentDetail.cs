/*
 * Shows one talent's detail: its current level and effect, the next level's effect and
 * requirements, and either a start-study or a speed-up button. initComponent builds the view and
 * wires the buttons once. setData subscribes to server-time and queue-change events, stores the
 * CfgTalent and calls refresh. refresh recomputes everything from talentModel and reruns on each
 * queue change, while server-time events redraw only the countdown inside the speed-up button.
 * Closing with ButtonClose closes the view and drops both subscriptions.
 */
using Assets;
using Assets.Scripts.model;
using Assets.Scripts.model.itemobjs;
using com.xd.hun.ui;
using com.xd.uicore;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.xd.hun.ui.PanelTalent;

namespace com.xd.hun.ui.PanelTalentDetail {
    public class PanelTalentDetail : MyBaseView {
        public const string NAME = "PanelTalentDetail";

        override public string getViewName() {
            return NAME;
        }
        
        private PanelTalentDetailView _view;
        
        public override void initComponent() {
            if (null == _view) {
                _view = new PanelTalentDetailView();
                _view.initComponent(transform,this);

                // The countdown text is a child of the speed-up button, so it is hidden whenever
                // that button is.
                TextTimeLeft = _view.ButtonSpeedUp.transform.Find("TextTimeLeft").GetComponent<Text>();

                _view.ButtonClose.onClick.AddListener(onButtonCloseClick);

                _view.ButtonStart.onClick.AddListener(onButtonStartClick);

                _view.ButtonSpeedUp.onClick.AddListener(onButtonSpeedUpClick);
            }
        }

        private Text TextTimeLeft;

        private CfgTalent _cfgTalent;
        public override void setData(object data) {
            
            // Attached on every setData call; onCloseHandle is where they are detached.
            EventsMgr.instance.AttachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);
            EventsMgr.instance.AttachEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE, onTalentStudyQueueChange);
            // refresh dereferences _cfgTalent at once, so data must be a CfgTalent.
            _cfgTalent = data as CfgTalent;
            refresh();
        }
        private void refresh() {
            int curLv = 0;
            SysTalent sysTalent = GameManager.instance.talentModel.getSysTalent(_cfgTalent.id);
            // No SysTalent means the talent is not learned, so it shows level 0 and an empty
            // current description.
            if (null == sysTalent) {
                curLv = 0;
                _view.TextDesc.text = string.Empty;
            }else{
                curLv = sysTalent.level;
                CfgTalentLevel cfgTalentLevel = GameManager.instance.talentModel.getCfgTalentLevel(_cfgTalent.id, curLv);
                _view.TextDesc.text = cfgTalentLevel.attrisDesc;
            }
            _view.ImageTalent.sprite = _cfgTalent.imageSprite;
            // For example, a talent at level 2 is titled with its name followed by (LV2).
            _view.TextName.text = _cfgTalent.name + "(LV"+curLv+")";

            int nextLv = curLv+1;
            // Asks for level curLv+1. A null result means there is no further level, so the
            // full-level text is shown and every requirement row and both action buttons are
            // hidden.
            CfgTalentLevel nextCfgTalentLevel = GameManager.instance.talentModel.getCfgTalentLevel(_cfgTalent.id, nextLv);
            _view.TextFullLv.gameObject.SetActive(null == nextCfgTalentLevel);

            _view.TextDescNextLv.gameObject.SetActive(null != nextCfgTalentLevel);
            _view.TextUserLv.gameObject.SetActive(null != nextCfgTalentLevel);
            _view.TextUserLvLabel.gameObject.SetActive(null != nextCfgTalentLevel);
            
            _view.TextGoldLabel.gameObject.SetActive(null != nextCfgTalentLevel);
            _view.TextGold.gameObject.SetActive(null != nextCfgTalentLevel);

            _view.TextPreTalent.gameObject.SetActive(null != nextCfgTalentLevel);
            _view.TextPreTalentLabel.gameObject.SetActive(null != nextCfgTalentLevel);
            if (nextCfgTalentLevel != null) {
                _view.TextDescNextLv.text = nextCfgTalentLevel.attrisDesc;
                // Each requirement turns green when met and red otherwise, using the flags the
                // level config reports.
                _view.TextUserLv.text = "" + nextCfgTalentLevel.user_level + "级";
                _view.TextUserLv.color = (nextCfgTalentLevel.isUserLevelMeets ? Color.green : Color.red);

                _view.TextGold.text = "" + nextCfgTalentLevel.need_gold + "金币";
                _view.TextGold.color = (nextCfgTalentLevel.isGoldMeets ? Color.green : Color.red);

                // preCfgTalentIdList and preCfgTalentLevelList are read as parallel lists: entry i
                // names a prerequisite talent and the level it must reach. An empty list shows 无
                // in green.
                int count = nextCfgTalentLevel.preCfgTalentIdList.Count;
                if (count == 0) {
                    _view.TextPreTalent.text = "无";
                    _view.TextPreTalent.color = Color.green;
                }else{
                    string str = string.Empty;
                    for (int i = 0; i < count; i++) {
                        // The config of the required level supplies the name and level that are
                        // displayed.
                        CfgTalentLevel cfgTalentLevel2 = GameManager.instance.talentModel.getCfgTalentLevel(nextCfgTalentLevel.preCfgTalentIdList[i], nextCfgTalentLevel.preCfgTalentLevelList[i]);
                        // A prerequisite is met when the player's current level in that talent is
                        // at least the required one. For example, owning level 3 against a
                        // required 2 is met, and owning 1 against 2 is not.
                        bool meetPreTalent = GameManager.instance.talentModel.getSysTalentLevel((nextCfgTalentLevel.preCfgTalentIdList[i])) >= nextCfgTalentLevel.preCfgTalentLevelList[i];
                        if (meetPreTalent) {
                            // Entries are joined with Unity rich-text color tags, green for met
                            // and red for unmet, separated by two spaces.
                            str += "<color='#00ff00'>" + cfgTalentLevel2.cfgTalent.name+ "(Lv"+ cfgTalentLevel2.level + ")</color>  ";
                        } else {
                            str += "<color=#ff0000>" + cfgTalentLevel2.cfgTalent.name + "(Lv" + cfgTalentLevel2.level + ")</color>  ";
                        }
                    }
                    _view.TextPreTalent.text = str;
                }
            }

            // A non-null queue means this talent is being studied now; it drives both the
            // countdown and which button shows.
            queue = GameManager.instance.talentModel.getTalentQueueByTalentId(_cfgTalent.id);
            refreshLefttime();
            // When a next level exists, Start shows if the talent is not queued and SpeedUp shows
            // if it is, so the two never show together.
            _view.ButtonStart.gameObject.SetActive(null!= nextCfgTalentLevel && null==queue);
            _view.ButtonSpeedUp.gameObject.SetActive(null!=nextCfgTalentLevel  && null!=queue);
        }

        private void onServerTime(object data) {
            refreshLefttime();
        }
        
        private void refreshLefttime() {
            // Without a queue the countdown keeps its last text, but the speed-up button that
            // holds it is hidden in that case.
            if (null == queue) {
                return;
            }
            TextTimeLeft.text = TimeUtils.instance.getLeftTimeFormatBySec(queue.leftTime);
        }
        private void onTalentStudyQueueChange(object data) {
            refresh();
        }
        public void onButtonCloseClick() {
            onCloseHandle();
        }

        public void onButtonStartClick() {
            // Only sends the request; the panel redraws when TALENT_STUDY_QUEUE_CHANGE arrives.
            GameManager.instance.talentModel.startStudyTalent(_cfgTalent.id);
        }

        private SysTalentQueue queue = null;

        public void onButtonSpeedUpClick() {
            GameManager.instance.talentModel.speedUpQueue(_cfgTalent.id);
        }
        private void onCloseHandle() {
            // Detaching here balances the subscriptions made in setData.
            closeView();
            EventsMgr.instance.DetachEvent(GameEvents.SERVER_TIME_EVENT, onServerTime);
            EventsMgr.instance.DetachEvent(GameEvents.TALENT_STUDY_QUEUE_CHANGE, onTalentStudyQueueChange);
        }
    }
}
