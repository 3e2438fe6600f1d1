/*
 * Shows an armor and two identify-scroll goods, ids 90900 and 90901, with their owned counts, and
 * lets the player spend one on the armor. initComponent must run first to bind the children and
 * subscribe to GOOD_NUM_CHANGE, which keeps the counts current; setArmor then fills in the armor.
 * Each use button checks the count, calls identifyArmor with that good's config, and hides the
 * panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UserModel;

public class PanelArmorIdentify : MonoBehaviour
{
    private Image ImageArmor = null;
    private Text TextName = null;

    private Button ButtonClose = null;
    private Button ButtonUse1 = null;
    private Button ButtonUse2 = null;

    private Text TextGood1 = null;
    private Text TextGood2 = null;

    private SysArmor _armor = null;

    public void initComponent()
    {
        ImageArmor = transform.Find("ImageArmor").GetComponent<Image>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonUse1 = transform.Find("ButtonUse1").GetComponent<Button>();
        ButtonUse2 = transform.Find("ButtonUse2").GetComponent<Button>();

        TextGood1 = transform.Find("TextGood1").GetComponent<Text>();
        TextGood2 = transform.Find("TextGood2").GetComponent<Text>();

        ButtonClose.onClick.AddListener(delegate () { onButtonCloseClick(); });
        ButtonUse1.onClick.AddListener(delegate () { onButtonUse1Click(); });
        ButtonUse2.onClick.AddListener(delegate () { onButtonUse2Click(); });

        // Keeps the count labels in step with the inventory while the panel exists, not only when
        // setArmor is called.
        EventsMgr.instance.AttachEvent(GameEvents.GOOD_NUM_CHANGE, onGoodNumChange);
    }

    public void setArmor(SysArmor armor)
    {
        _armor = armor;
        ImageArmor.sprite = _armor.imageSprite;
        TextName.text = _armor.name;
        refreshGoodNum();
    }

    private void onGoodNumChange(object data)
    {
        refreshGoodNum();
    }

    private void refreshGoodNum()
    {
        TextGood1.text = " X" + GameManager.instance.userModel.getGoodNum(90900);
        TextGood2.text = " X" + GameManager.instance.userModel.getGoodNum(90901);
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void onButtonUse1Click()
    {
        // A count of zero or less shows a tip and leaves the panel open without calling
        // identifyArmor.
        if (GameManager.instance.userModel.getGoodNum(90900) <= 0)
        {
            GameManager.instance.viewManager.showTips("数量不足");
            return;
        }

        // Passes the config of the same good id that was counted, and the panel closes right after
        // the call.
        GameManager.instance.userModel.identifyArmor(_armor, GameManager.instance.cfgManager.getGood(90900) as CfgManager.CfgGoodIdentifyScroll);
        gameObject.SetActive(false);
    }

    private void onButtonUse2Click()
    {
        if (GameManager.instance.userModel.getGoodNum(90901) <= 0)
        {
            GameManager.instance.viewManager.showTips("数量不足");
            return;
        }

        // Same flow as the first button, for good 90901.
        GameManager.instance.userModel.identifyArmor(_armor, GameManager.instance.cfgManager.getGood(90901) as CfgManager.CfgGoodIdentifyScroll);
        gameObject.SetActive(false);
    }
}
