/*
 * Drives one battle skill slot. setData looks up which skill sits at this slot's position and
 * shows its icon, background, and name with level. A click releases the skill unless the battle is
 * an arena battle; releasing starts a cooldown, empties the icon fill and raises
 * ROLE_RELEASE_SKILL with the skill id. Update refills the icon over the cooldown, and each round
 * start or finish ends any cooldown at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSkill : old.ItemBase {
    
    public bool isCooling
    {
        get
        {
            return _isCooling;
        }
    }

    public bool hasSkill
    {
        get
        {
            return null != _skillPos;
        }
    }



    public override void setData(object data)
    {
        // The data argument is not used; the slot comes from the inherited position.
        _skillPos = GameManager.instance.userModel.role.getSkillByPos(position);
        ImageSkillBg.gameObject.SetActive(null != _skillPos);
        ImageSkill.gameObject.SetActive(null != _skillPos);
        TextName.gameObject.SetActive(null != _skillPos);
        if (_skillPos == null)
        {
            _cfgSkill = null;
            return;
        }
        // Assumes the skill at this slot is also in the unlocked list.
        UserModel.SysHeroSkill heroSkill = GameManager.instance.userModel.role.getUnlockedSkill(_skillPos.cfgSkillId);
        _cfgSkill = heroSkill.cfgSkill;
        ImageSkillBg.sprite = _cfgSkill.imageGraySprite;
        ImageSkill.sprite = _cfgSkill.imageSprite;
        TextName.text = heroSkill.cfgSkill.name + " Lv." + (heroSkill.level);
    }

    private Image ImageSkillBg;
    private Image ImageSkill;
    private Text TextName;
    private float updateTimes;
    private UserModel.SysSkillPosition _skillPos;
    private CfgManager.CfgSkill _cfgSkill;
    private bool _isCooling;
    private float cd = 1f;
    public override void initComponent()
    {
        ImageSkillBg = transform.Find("ImageSkillBg").gameObject.GetComponent<Image>();
        ImageSkill = transform.Find("ImageSkill").gameObject.GetComponent<Image>();
        TextName = transform.Find("TextName").gameObject.GetComponent<Text>();
        EventTriggerListener.Get(gameObject).onClick = OnItemClick;
        EventsMgr.instance.AttachEvent(GameEvents.BATTLE_ROUND_START, onBattleChagne);
        EventsMgr.instance.AttachEvent(GameEvents.BATTLE_ROUND_FINISH, onBattleChagne);
    }

    private void onBattleChagne(object data)
    {
        // Clears the cooldown so each round starts with every skill ready and its icon full.
        _isCooling = false;
        updateTimes = 0;
        ImageSkill.fillAmount = 1;
    }

    private void OnItemClick(GameObject go)
    {
        // In arena battles a click only shows a warning; releaseSkill can still be called
        // directly.
        if(BattleLogic.instance.battleType == BattleLogic.BATTLE_TYPE.ARENA)
        {
            GameManager.instance.viewManager.showWarning("竞技场比赛中无法主动使用技能");
            return;
        }
        releaseSkill();
    }

    public void releaseSkill()
    {
        if (_skillPos == null)
        {
            return;
        }
        if (_isCooling)
        {
            return;
        }
        _isCooling = true;
        updateTimes = 0;
        cd = GameManager.instance.userModel.getSkillCd(_cfgSkill);
        // A zero or negative cooldown becomes 0.1s, keeping Update's division by cd away from
        // zero.
        cd = cd <= 0 ? 0.1f : cd;
        ImageSkill.fillAmount = 0;
        EventsMgr.instance.TriggerEvent(GameEvents.ROLE_RELEASE_SKILL, _skillPos.cfgSkillId);
    }

    void Update()
    {
        if(_skillPos == null)
        {
            return;
        }
        if(_isCooling)
        {
            updateTimes += Time.deltaTime;
            // The fill grows linearly: with cd 2, after 0.5s it is 0.25. From 2s on it stays full
            // and the skill is ready again.
            if (updateTimes >= cd)
            {
                ImageSkill.fillAmount = 1;
                _isCooling = false;
            }
            else
            {
                ImageSkill.fillAmount = updateTimes / cd;
            }
        }
    }
}
