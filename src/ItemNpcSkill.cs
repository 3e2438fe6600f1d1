using UnityEngine;
using UnityEngine.UI;

public class ItemNpcSkill : old.ItemBase
{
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
        // Anything that is not a SysArenaSkill, null included, becomes null here, which hides the
        // icon, background and name and clears the skill config.
        _skillPos = data as SysArenaSkill;
        ImageSkillBg.gameObject.SetActive(null != _skillPos);
        ImageSkill.gameObject.SetActive(null != _skillPos);
        TextName.gameObject.SetActive(null != _skillPos);
        // The cooldown goes back to 1 until the next release reads the skill's own value.
        cd = 1;
        if (_skillPos == null)
        {
            _cfgSkill = null;
            return;
        }
        _cfgSkill = _skillPos.cfgSkill;
        ImageSkillBg.sprite = _cfgSkill.imageGraySprite;
        ImageSkill.sprite = _cfgSkill.imageSprite;
        TextName.text = _cfgSkill.name;
    }

    private Image ImageSkillBg;
    private Image ImageSkill;
    private Text TextName;
    private float updateTimes;
    private SysArenaSkill _skillPos;
    private CfgManager.CfgSkill _cfgSkill;
    private bool _isCooling;
    private float cd = 1;
    public override void initComponent()
    {
        // setData, releaseSkill and Update all use these references, so this must run before any
        // of them.
        ImageSkillBg = transform.Find("ImageSkillBg").gameObject.GetComponent<Image>();
        ImageSkill = transform.Find("ImageSkill").gameObject.GetComponent<Image>();
        TextName = transform.Find("TextName").gameObject.GetComponent<Text>();
        // Both the start and the end of a round cut short any running cooldown through the same
        // handler.
        EventsMgr.instance.AttachEvent(GameEvents.BATTLE_ROUND_START, onBattleChange);
        EventsMgr.instance.AttachEvent(GameEvents.BATTLE_ROUND_FINISH, onBattleChange);
    }

    void OnDestroy()
    {
        EventsMgr.instance.DetachEvent(GameEvents.BATTLE_ROUND_START, onBattleChange);
        EventsMgr.instance.DetachEvent(GameEvents.BATTLE_ROUND_FINISH, onBattleChange);
    }

    private void onBattleChange(object data)
    {
        // Ends cooling at once and shows the icon full, whatever time was left.
        _isCooling = false;
        updateTimes = 0;
        ImageSkill.fillAmount = 1;
    }

    public void releaseSkill()
    {
        if(_skillPos == null)
        {
            return;
        }
        // A release while cooling is ignored and sends no event.
        if(_isCooling)
        {
            return;
        }
        _isCooling = true;
        updateTimes = 0;
        cd = _skillPos.realCd;
        // A zero or negative cooldown becomes 0.1 seconds, so Update never divides by zero.
        cd = cd <= 0 ? 0.1f : cd;
        ImageSkill.fillAmount = 0;
        EventsMgr.instance.TriggerEvent(GameEvents.NPC_RELEASE_SKILL, _skillPos.cfgSkillId);
    }

    void Update()
    {
        if (_skillPos == null)
        {
            return;
        }
        if (_isCooling)
        {
            updateTimes += Time.deltaTime;
            if (updateTimes >= cd)
            {
                ImageSkill.fillAmount = 1;
                _isCooling = false;
            }
            else
            {
                // The icon fills as time passes: with cd 4, after 1 second fillAmount is 0.25.
                ImageSkill.fillAmount = updateTimes / cd;
            }
        }
    }
}
